/*
 * Checks the formula language used by smart rules. Each Formula is parsed against a fixed Home of
 * two cloud devices. In it, te stands for device 3's Temperature, st for device 5's State, and
 * LastState is supplied as true. EvalDouble and Eval then evaluate the parsed formula, and a parse
 * error raises FormulaException with a non-empty Error.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Tests.Controller;
using Xunit;

namespace TorsaRex.Tests
{
    public class FormulaTests
    {
        // Devices as the cloud sends them: plain Devices that answer from their CurrentValues.
        static readonly Home cloud = new Home(
            JsonConvert.DeserializeObject<Device>("{\"ID\":3,\"Interface\":\"Thermostat\",\"CurrentValues\":\"{\\\"RealTemperature\\\":27.5}\"}"),
            JsonConvert.DeserializeObject<Device>("{\"ID\":5,\"Interface\":\"Switch\",\"CurrentValues\":\"{\\\"State\\\":1}\"}"));

        static readonly DeviceVariable[] variables =
        {
            new DeviceVariable { ID = 3, Variable = "Temperature", Abbr = "te" },
            new DeviceVariable { ID = 5, Variable = "State", Abbr = "st" },
        };

        static Formula Parse(string text)
        {
            return new Formula(cloud, text, variables, new Dictionary<string, object> { [EvaluationTrigger.LastStateName] = true });
        }

        [Fact]
        public void FormulaWeighsDeviceVariablesUnderAConditionWithPrecedence()
        {
            // te is 27.5 and st is 1, so the condition holds and the result is (27.5 - 25) * 2 =
            // 5.
            Assert.Equal(5, Parse("IF(te > 25 AND st, (te - 25) * 2, 0)").EvalDouble(cloud));
        }

        [Fact]
        public void OperatorsBindByPrecedenceAndLeftToRight()
        {
            Assert.Equal(14, Parse("2 + 3 * 4").EvalDouble(cloud));
            Assert.Equal(20, Parse("(2 + 3) * 4").EvalDouble(cloud));
            // Subtraction and division group from the left: (8 - 4) - 2 = 2 and (8 / 4) / 2 = 1.
            Assert.Equal(2, Parse("8 - 4 - 2").EvalDouble(cloud));
            Assert.Equal(1, Parse("8 / 4 / 2").EvalDouble(cloud));
            Assert.Equal(20, Parse("IF(1 > 2, 10, IF(0, 1, 20))").EvalDouble(cloud));
            Assert.True(Parse("1 + 2 > 2").Eval(cloud));
            // AND binds tighter than OR: (true AND false) OR true gives true. The parenthesised
            // form on the next line gives false.
            Assert.True(Parse("1 < 2 AND 3 > 4 OR 1 = 1").Eval(cloud));
            Assert.False(Parse("1 < 2 AND (3 > 4 OR 1 = 2)").Eval(cloud));
            Assert.True(Parse("!(te < 20) AND LastState").Eval(cloud));
            // 27.5 - 30 = -2.5, which is below -2. A unary minus on a literal is accepted.
            Assert.True(Parse("te - 30 < -2").Eval(cloud));
            // A number counts as true when it is not zero.
            Assert.False(Parse("te - 27.5").Eval(cloud));
        }

        [Fact]
        public void MalformedFormulaIsRejectedWithItsReason()
        {
            // The cases are a dangling operator, an unclosed parenthesis, IF with too few
            // arguments, an unknown abbreviation and an unknown function.
            foreach (var text in new[] { "1 +", "(1 + 2", "IF(1, 2)", "xx > 1", "SUM(1)" })
                Assert.NotEmpty(Assert.Throws<FormulaException>(() => Parse(text)).Error);
        }
    }
}
