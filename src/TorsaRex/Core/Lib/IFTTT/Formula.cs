/*
 * Parses a text formula into a tree of Literal nodes and evaluates it against live device values.
 * ParseLiteral works top-down: FindTopLevelOperator picks the operator to split at outside
 * brackets, and each side is parsed recursively; otherwise the text is a bracketed group, an IF
 * call, a device variable, a number or a named constant. Variables are bound to a device property
 * while parsing and read through the IDeviceManager each time the tree is evaluated. Arithmetic on
 * non-numbers yields 0, logic treats non-bools as false, and Eval and EvalDouble turn the root's
 * value into bool? or double.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TorsaRex.Core.Lib.Model;
using System.Linq.Expressions;
using System.Reflection;
using System.Globalization;

namespace TorsaRex.Core.Lib.IFTTT
{
	/// <summary>
	/// Thrown by the Formula constructor; Error holds only the inner parse message, while Message
	/// also names the formula.
	/// </summary>
	public class FormulaException : Exception
	{
		public string Error { get; set; }
		public FormulaException (string msg, string error) : base(msg)
		{
			Error = error;
		}
	}	

	public class Formula
	{
		/// <summary>
		/// Base of every tree node; Eval returns a double, bool, string or a constant's own value,
		/// and ToString rebuilds formula text for the node.
		/// </summary>
		private abstract class Literal
		{
			internal abstract object Eval(IDeviceManager deviceManager);
		}

		private class NumberLiteral : Literal
		{
			private double num;
			internal NumberLiteral(double num)
			{
				this.num = num;
			}

			internal override object Eval(IDeviceManager deviceManager)
			{
				return num;
			}

			public override string ToString()
			{
				return num.ToInvariantString();
			}
		}

		/// <summary>
		/// Holds the variable and the property found while parsing; the device itself is fetched
		/// again on each Eval, so it can change or vanish after parsing.
		/// </summary>
		private class VariableLiteral : Literal
		{
			private DeviceVariable variable;
			private DeviceProperty property;
			internal VariableLiteral(DeviceVariable variable, DeviceProperty property)
			{
				this.variable = variable;
				this.property = property;
			}

			internal override object Eval(IDeviceManager deviceManager)
			{
                Device device = deviceManager.GetDevice(variable.ID);
                // A device missing at evaluation time gives the property type's default, such as 0
                // for a number or false for a bool, instead of throwing.
                var value = device != null ? property.GetValue(device) : (property.VariableType.IsValueType ? Activator.CreateInstance(property.VariableType) : null);
                // A null value becomes an empty string, which arithmetic turns into 0 and
                // comparisons see as text.
                if (value == null) return string.Empty;

                Type t = value.GetType();
                // Every numeric primitive except bool becomes double, so int or byte properties
                // work with number literals and the double-only operators.
                if (t.IsPrimitive && t != typeof(bool))
                    return Convert.ToDouble(value);
                return value;
			}

			public override string ToString()
			{
				return variable.Abbr;
			}
		}

        /// <summary>
        /// Returns the value from the constants dictionary unchanged; ToString gives back its name.
        /// </summary>
        private class ConstantLiteral : Literal
        {
            private string name;
            private object value;
            internal ConstantLiteral(string name, object value)
            {
                this.name = name;
                this.value = value;
            }

            internal override object Eval(IDeviceManager deviceManager)
            {
                return value;
            }

            public override string ToString()
            {
                return name;
            }
        }

		/// <summary>
		/// Both sides are evaluated every time; if either is not a double the result is 0 rather
		/// than an error, so ab+5 gives 0 while ab's device returns an empty string.
		/// </summary>
		private class PlusOperator : Literal
		{
			private Literal lit1;
			private Literal lit2;
			internal PlusOperator(Literal lit1, Literal lit2)
			{
                // A null side comes from empty text, as in 5+; the message reaches the caller
                // through FormulaException.
                if (lit1 == null || lit2 == null) throw new Exception("Missing an argument for + operator.");
				this.lit1 = lit1;
				this.lit2 = lit2;
			}

			internal override object Eval(IDeviceManager deviceManager)
			{
				object o1 = lit1.Eval(deviceManager);
				object o2 = lit2.Eval(deviceManager);

				if (o1 is double && o2 is double)
				{
					return (double)o1 + (double)o2;
				}
				
				return 0d;
			}

			public override string ToString()
			{
				return lit1.ToString() + "+" + lit2.ToString();
			}
		}

        /// <summary>
        /// Same operand rules as PlusOperator; 1-2-3 parses as (1-2)-3 because the split falls at
        /// the last top-level minus.
        /// </summary>
        private class MinusOperator : Literal
		{
			private Literal lit1;
			private Literal lit2;
			internal MinusOperator(Literal lit1, Literal lit2)
			{
                if (lit1 == null || lit2 == null) throw new Exception("Missing an argument for - operator.");
				this.lit1 = lit1;
				this.lit2 = lit2;
			}

			internal override object Eval(IDeviceManager deviceManager)
			{
				object o1 = lit1.Eval(deviceManager);
				object o2 = lit2.Eval(deviceManager);

				if (o1 is double && o2 is double)
				{
                    return (double)o1 - (double)o2;
				}
				
				return 0d;
			}

			public override string ToString()
			{
				return lit1.ToString() + "-" + lit2.ToString();
			}

            
		}

        /// <summary>
        /// Same operand rules as PlusOperator; it binds tighter than + and -, as set in
        /// FindTopLevelOperator.
        /// </summary>
        private class StarOperator : Literal
		{
			private Literal lit1;
			private Literal lit2;
            internal StarOperator(Literal lit1, Literal lit2)
			{
                if (lit1 == null || lit2 == null) throw new Exception("Missing an argument for * operator.");
				this.lit1 = lit1;
				this.lit2 = lit2;
			}

			internal override object Eval(IDeviceManager deviceManager)
			{
				object o1 = lit1.Eval(deviceManager);
				object o2 = lit2.Eval(deviceManager);

				if (o1 is double && o2 is double)
				{
                    return (double)o1 * (double)o2;
				}
				
				return 0d;
			}

			public override string ToString()
			{
				return lit1.ToString() + "*" + lit2.ToString();
			}

            
		}

        /// <summary>
        /// Division follows IEEE rules, so a zero divisor gives infinity or NaN, not an exception.
        /// </summary>
        private class SlashOperator : Literal
		{
			private Literal lit1;
			private Literal lit2;
            internal SlashOperator(Literal lit1, Literal lit2)
			{
                if (lit1 == null || lit2 == null) throw new Exception("Missing an argument for / operator.");
				this.lit1 = lit1;
				this.lit2 = lit2;
			}

			internal override object Eval(IDeviceManager deviceManager)
			{
				object o1 = lit1.Eval(deviceManager);
				object o2 = lit2.Eval(deviceManager);

				if (o1 is double && o2 is double)
				{
                    return (double)o1 / (double)o2;
				}
				
				return 0d;
			}

			public override string ToString()
			{
				return lit1.ToString() + "/" + lit2.ToString();
			}

            
		}
        /// <summary>
        /// Handles =, &lt; and &gt;; = compares the text of both values, so 1 and "1" are equal,
        /// while &lt; and &gt; compare only doubles and give false for any other pair of types.
        /// </summary>
        private class ComparisonOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;
            private string oper;
            internal ComparisonOperator(Literal lit1, Literal lit2, string oper)
            {
                if (lit1 == null || lit2 == null) throw new Exception("Missing an argument for comparison operator.");
                this.lit1 = lit1;
                this.lit2 = lit2;
                this.oper = oper;
            }

            internal override object Eval(IDeviceManager deviceManager)
            {
                object o1 = lit1.Eval(deviceManager);
                object o2 = lit2.Eval(deviceManager);

                if (oper == "=")
                {
                    if (o1.ToString() == o2.ToString())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
               
                
                // When one side is a double and the other a string, the string is parsed as an
                // invariant number; a non-numeric string, including an empty one, throws
                // FormatException from Eval, outside the constructor's wrapping.
                if (o1 is double && o2 is string)
                {
                    o2 = double.Parse(o2 as string, NumberFormatInfo.InvariantInfo);  
                }

                if (o2 is double && o1 is string)
                {
                    o1 = double.Parse(o1 as string, NumberFormatInfo.InvariantInfo);
                }

                // Two bools or two strings pass this test but fall through to false below.
                if (o1.GetType() != o2.GetType()) return false;

                if (oper == "<" && o1 is double)
                {

                    if ((double)o1 < (double)o2) return true; else return false;
                }
                else if (oper == ">" && o1 is double)
                {
                    if ((double)o1 > (double)o2) return true; else return false;
                }
                  

                return false;
            }

            public override string ToString()
            {
                return lit1.ToString() + " " + oper + " " + lit2.ToString();
            }
        }

		/// <summary>
		/// Keeps a bracketed group as its own node so ToString can restore the brackets; evaluation
		/// passes straight through.
		/// </summary>
		private class PrecedenceOperator : Literal
		{
			private Literal lit;
			internal PrecedenceOperator(Literal lit)
			{
                if (lit == null) throw new Exception("Missing an argument for precedence operator.");
				this.lit = lit;
			}

			internal override object Eval(IDeviceManager deviceManager)
			{
				return lit.Eval(deviceManager);
			}

			public override string ToString()
			{
				return "(" + lit.ToString() + ")";
			}
		}

        /// <summary>
        /// Both sides are always evaluated, with no short-circuit, and any non-bool result such as
        /// a number or string counts as false, so 1 AND 1 is false.
        /// </summary>
        private class AndOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;
            internal AndOperator(Literal lit1, Literal lit2)
            {
                if (lit1 == null || lit2 == null) throw new Exception("Missing an argument for 'AND' operator.");
                this.lit1 = lit1;
                this.lit2 = lit2;
            }

            internal override object Eval(IDeviceManager deviceManager)
            {
                object o1 = lit1.Eval(deviceManager);
                object o2 = lit2.Eval(deviceManager);

                if (!(o1 is bool))
                    o1 = false;

                
                if (!(o2 is bool))
                    o2 = false;

                return ((bool)o1 && (bool)o2);
            }

            public override string ToString()
            {
                return lit1.ToString() + " AND " + lit2.ToString();
            }
        }

        /// <summary>
        /// Same coercion as AndOperator: both sides run and non-bool results count as false.
        /// </summary>
        private class OrOperator : Literal
        {
            private Literal lit1;
            private Literal lit2;
            internal OrOperator(Literal lit1, Literal lit2)
            {
                if (lit1 == null || lit2 == null) throw new Exception("Missing an argument for 'OR' operator.");
                this.lit1 = lit1;
                this.lit2 = lit2;
            }

            internal override object Eval(IDeviceManager deviceManager)
            {
                object o1 = lit1.Eval(deviceManager);
                object o2 = lit2.Eval(deviceManager);

                if (!(o1 is bool))
                    o1 = false;
         

                if (!(o2 is bool))
                    o2 = false;

                return ((bool)o1 || (bool)o2);
            }

            public override string ToString()
            {
                return lit1.ToString() + " OR " + lit2.ToString();
            }
        }

        /// <summary>
        /// A non-bool operand counts as false, so !5 evaluates to true.
        /// </summary>
        private class NotOperator : Literal
        {
            private Literal lit;
            internal NotOperator(Literal lit)
            {
                if (lit == null) throw new Exception("Missing an argument for ! operator.");
                this.lit = lit;
            }

            internal override object Eval(IDeviceManager deviceManager)
            {
                object o = lit.Eval(deviceManager);

                if (!(o is bool))
                    o = false;

                return !(bool)o;
            }

            public override string ToString()
            {
                return "!" + lit.ToString();
            }
        }

		/// <summary>
		/// Receives the text inside IF( ) and splits it at the first two commas not inside
		/// brackets, parsing the parts as condition, then-value and else-value.
		/// </summary>
		private class IfFunction : Literal
		{
			private Literal lit1, lit2, lit3;
            internal IfFunction(string str, IDeviceManager deviceManager, IEnumerable<DeviceVariable> variables, Dictionary<string, object> constants)
			{
                
                //Idea is to find first ',' which is not part of inner IF function
                int  i = str.IndexOf(',');
                // Example: in IF(a,b,c)>0,1,2 the first comma is at 4, but a bracket opens at 2
                // before it, so the search resumes after its closing bracket at 8 and finds the
                // comma at 11; the second comma is then at 13.
                int firstx = str.IndexOf('(');
               
                while (firstx != -1 && firstx < i)
				{
					int end = FindClosingBracket(str, firstx);
					i = str.IndexOf(',', end);

                    firstx = str.IndexOf('(', end);
				}

                int j = str.IndexOf(',', i + 1);
                int secondx = str.IndexOf('(', i);
                while (secondx != -1 && secondx < j)
				{
					int end = FindClosingBracket(str, secondx);
					j = str.IndexOf(',', end);

                    secondx = str.IndexOf('(', end);
				}
				
				// With fewer than two top-level commas, i or j stays -1 and Substring throws,
				// which the Formula constructor reports as a parse error.
				lit1 = ParseLiteral(deviceManager, str.Substring(0, i), variables, constants);
				lit2 = ParseLiteral(deviceManager, str.Substring(i + 1, j - i - 1), variables, constants);
				lit3 = ParseLiteral(deviceManager, str.Substring(j + 1), variables, constants);

                if (lit1 == null || lit2 == null || lit3 == null) throw new Exception("Missing an argument for IF function.");
			}

			/// <summary>
			/// Only the chosen branch is evaluated; the condition holds for bool true or a non-zero
			/// number, and any other value, including a string, selects the else branch.
			/// </summary>
			internal override object Eval(IDeviceManager deviceManager)
			{
				object o1 = lit1.Eval(deviceManager);
				if ((o1 is bool && (bool)o1 == true) 
					|| (o1 is double && (double)o1 != 0) 
					|| (o1 is int && (int)o1 != 0)) 
				{
					return lit2.Eval(deviceManager);
				}
				else
				{
					return lit3.Eval(deviceManager);
				}
			}
	
			public override string ToString()
			{
				return "IF(" + lit1.ToString() + "," + lit2.ToString() + "," + lit3.ToString() + ")";
			}
		}

		/// <summary>
		/// Null when the formula text is empty or whitespace; Eval, EvalDouble and ToString each
		/// handle that case.
		/// </summary>
		private Literal root;

        /// <summary>
        /// Any exception from parsing, such as an unknown variable, device, property or function,
        /// is rethrown as FormulaException.
        /// </summary>
        public Formula(IDeviceManager deviceManager, string formula, IEnumerable<DeviceVariable> variables, Dictionary<string, object> constants)
		{
			try
			{
				root = ParseLiteral(deviceManager, formula, variables, constants);
			}
			catch (Exception exc)
			{
                throw new FormulaException("Unable to parse formula: " + formula + ". Parsing failed with following message: " + exc.Message, exc.Message);
			}
		}

        /// <summary>
        /// Bools come back as they are, doubles become true when non-zero (NaN gives false), and
        /// any other value or an empty formula gives null.
        /// </summary>
        public bool? Eval(IDeviceManager deviceManager)
		{
            if (root == null) return null;

            var output = root.Eval(deviceManager);
            
            if (output is bool) return (bool)output;
            
            if (output is double) return (Math.Abs((double)(output)) > Double.Epsilon);

            return null;
		}

        /// <summary>
        /// An empty formula gives 0 and a bool result gives 0 too; a string or a constant of
        /// another type gives NaN.
        /// </summary>
        public double EvalDouble(IDeviceManager deviceManager)
        {
            if (root == null) return 0;
            
            var returnValue = root.Eval(deviceManager);
            
            if (returnValue is bool) return 0;
            if (returnValue is double) return (double)returnValue;
            return double.NaN;
        }

		/// <summary>
		/// Rebuilds the text from the tree, so spacing may differ from the input, e.g. ab + 1 comes
		/// back as ab+1.
		/// </summary>
		public override string ToString()
		{
			var formula = root == null ? string.Empty : root.ToString();
			return formula ?? string.Empty;
		}

        /// <summary>
        /// Tries in order: split at a top-level operator, a leading bracket group, an upper-case
        /// function call, a variable name, a number, then a constant. Because of this order,
        /// IF(...)+1 splits at the plus before the function check runs.
        /// </summary>
        private static Literal ParseLiteral(IDeviceManager deviceManager, string formula, IEnumerable<DeviceVariable> variables, Dictionary<string, object> constants)
		{
			formula = formula.Trim().Replace('\r', ' ').Replace('\n', ' ');
            // Empty text gives null, which the operator and IF constructors turn into a
            // missing-argument error.
            if (formula.Length == 0) return null; 
			
			int firstOperator = FindTopLevelOperator(formula);

			Regex m = new Regex(@"^([A-Z]+)\((.*)\)$");
            // Variable names are exactly two letters plus up to two digits, such as ab or ab12; a
            // constant named in that shape is never reached, as the variable branch throws first
            // when no variable matches.
            Match variableNameMatch = new Regex(@"^([A-Za-z]{2}[0-9]{0,2})$").Match(formula);
      
			Match match = m.Match(formula);
		
			if (firstOperator != -1)
			{
				char op = formula[firstOperator];

				switch (op)
				{
					case '+':
						return new PlusOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 1), variables, constants));
					case '-':
						return new MinusOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 1), variables, constants));
					case '*':
						return new StarOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 1), variables, constants));
					case '/':
						return new SlashOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 1), variables, constants));
                    case '<':
                        return new ComparisonOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 1), variables, constants), op.ToInvariantString());
                    case '=':
                        return new ComparisonOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 1), variables, constants), op.ToInvariantString());
                    case '>':
                        return new ComparisonOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 1), variables, constants), op.ToInvariantString());
				
                    case '!':
						return new NotOperator(ParseLiteral(deviceManager, formula.Substring(firstOperator + 1), variables, constants));

                    default:
                        // The remaining operator positions are OR or AND found by prefix; skipping
                        // 2 or 3 characters drops the keyword before the right side is parsed.
                        string prefix = formula.Substring(firstOperator);
                        if (prefix.StartsWith("OR", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return new OrOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 2), variables, constants));
                        }
                        else if (prefix.StartsWith("AND", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return new AndOperator(ParseLiteral(deviceManager, formula.Substring(0, firstOperator), variables, constants), ParseLiteral(deviceManager, formula.Substring(firstOperator + 3), variables, constants));
                        }
                        return null;
				}
			}
			else if (formula.StartsWith("("))
			{
				return new PrecedenceOperator(ParseLiteral(deviceManager, formula.Substring(1, FindClosingBracket(formula, 0) - 1), variables, constants));
			}
			else if (match.Success)
			{
				string functionName = match.Groups[1].Value;
                string innerText = match.Groups[2].Value;
				switch (functionName)
				{
					case "IF":
                        return new IfFunction(innerText, deviceManager, variables, constants);
				}

				throw new Exception("Unknown function used (" + functionName + ")");
			}
            else if (variableNameMatch.Success)
            {
                // Abbreviations match without regard to case; device and property are checked now,
                // so a formula naming a missing device fails at construction.
                DeviceVariable variable = variables.FirstOrDefault(v => v.Abbr.Equals(variableNameMatch.Groups[1].Value, StringComparison.InvariantCultureIgnoreCase));
                if (variable == null) throw new Exception("Unknown variable used (" + variableNameMatch.Groups[1].Value + ")");
                
                Device device = deviceManager.GetDevice(variable.ID);
                if (device == null) throw new Exception("Unknown device id used (" + variable.ID + ")");
                
				DeviceProperty property = DeviceProperties.GetProperty(device.Interface, variable.Variable);
                if (property == null) throw new Exception("Unknown property used (" + device.Interface + "." + variable.Variable + ")");
				
				return new VariableLiteral(variable, property);
            }
            else if (new Regex(@"^-?[0-9]+(\.[0-9]*)?$").IsMatch(formula))
			{
                return new NumberLiteral(double.Parse(formula, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
			}
            else
            {
                string trimmed = formula.Trim();

                object constantValue;
                // The lookup uses the dictionary's own key comparer on the trimmed text.
                if (constants.TryGetValue(trimmed, out constantValue))
                {
                    return new ConstantLiteral(trimmed, constantValue);
                }
            }

            throw new Exception("Unable to parse \"" + formula + "\"");
		}

        /// <summary>
        /// Scans left to right, jumping over bracketed groups, and returns the index to split at,
        /// or -1. A later candidate replaces an earlier one only at the same or a looser level,
        /// from loosest: OR, AND, comparisons, + and -, * and /, then a leading !. Example: in
        /// ab+2*3&gt;4 AND cd the + is kept over *, replaced by &gt; and then by AND, so the root
        /// is AND.
        /// </summary>
        private static int FindTopLevelOperator(string formula)
		{
			int firstOperator = -1;
            string logicOperator = null;
			for (int i = 0; i < formula.Length; i++)
			{
                
				if (formula[i] == '(')
				{
					// Jumps to the matching closing bracket; the checks below then see ')' so
					// nothing inside brackets is chosen.
					i = FindClosingBracket(formula, i);
				}

                if (formula[i] == '!')
                {
                    // Only a ! with nothing but spaces before it counts; a later ! is not treated
                    // as an operator here.
                    if (i == 0 || String.IsNullOrWhiteSpace(formula.Substring(0, i)))
                    {
                        firstOperator = i;
                        continue;
                    }
                }
				
				if (formula[i] == '+' || formula[i] == '-')
				{
                    string before = formula.Substring(0, i).TrimEnd();
                    // A minus at the start or right after another operator is a sign and stays
                    // with the number, as the minus in 3*-2.
                    if (formula[i] == '-' && (before.Length == 0 || "+-*/<=>!".IndexOf(before[before.Length - 1]) >= 0)) continue;
                    if (firstOperator == -1 || formula[firstOperator] == '+' || formula[firstOperator] == '-' || formula[firstOperator] == '*' || formula[firstOperator] == '/' || formula[firstOperator] == '!')
					{
						firstOperator = i;
                        continue;
					}
				}

				if (formula[i] == '*' || formula[i] == '/')
				{
                    if (firstOperator == -1 || formula[firstOperator] == '*' || formula[firstOperator] == '/' || formula[firstOperator] == '!')
					{
						firstOperator = i;
                        continue;
					}
				}

                // Comparisons take over any arithmetic split but yield to an AND or OR already
                // found.
                if (formula[i] == '=' || formula[i] == '<' || formula[i] == '>')
                {
                    if (logicOperator == null)
                    {
                        firstOperator = i;
                        continue;
                    }
                }

                // OR and AND are matched as case-insensitive prefixes at each character position.
                string prefix = formula.Substring(i);
                if (prefix.StartsWith("OR", StringComparison.InvariantCultureIgnoreCase))
                {
                    firstOperator = i;
                    logicOperator = "OR";
                    continue;
                }
                else if (prefix.StartsWith("AND", StringComparison.InvariantCultureIgnoreCase) && logicOperator != "OR")
                {
                    firstOperator = i;
                    logicOperator = "AND";
                    continue;
                }
			}
			return firstOperator;
		}

		/// <summary>
		/// Counts bracket depth from the '(' at start, ignoring brackets between single quotes, and
		/// returns the index of the matching ')'; in (a(b))c, start 0 gives 5. Unbalanced text
		/// throws FormatException.
		/// </summary>
		private static int FindClosingBracket(string formula, int start)
		{
            int end = start;
            int BracketsCnt = 1;

			bool isInString = false;
			while (BracketsCnt > 0)
			{
				end++;
				if (end >= formula.Length)
				{
					throw new FormatException("Missing closing bracket!");
				}
				else if (formula[end] == '\'')
				{
					isInString = !isInString;
				}
				else if (isInString == false && formula[end] == '(')
				{
                    BracketsCnt++;
				}
				else if (isInString == false && formula[end] == ')')
				{
                    BracketsCnt--;
				}
			}
			return end;
		}

		private static string GetArgument(ref string formula)
		{
			int BracketsCnt = 0;
			bool isInString = false;

			int i = 0;
			while (i < formula.Length && (formula[i] == '(' || formula[i] == ',' || formula[i] == ' '))
			{
				i++;	
			}
			
			int startingPos = i;
			for (; i < formula.Length; i++)
			{
				char currentChar = formula[i];
				if (isInString == true)
				{
					if (currentChar == '\'')
					{
						if (i + 1 < formula.Length && formula[i + 1] == '\'')
						{
							i++;
						}
						else
						{
							isInString = false;
						}
					}
				}
				else
				{
					if (currentChar == '\'')
					{
						isInString = true;
					}
					else if (currentChar == '(')
					{
						BracketsCnt++;
					}
					else if (currentChar == ')' && BracketsCnt > 0)
					{
						BracketsCnt--;
					}
					else if ((currentChar == ')' || currentChar == ',') && BracketsCnt == 0)
					{
						break;
					}
				}
			}
			
			string result = formula.Substring(startingPos, i - startingPos);
			formula = i == formula.Length ? string.Empty : formula.Substring(i + 1);
			return result;
		}
	}		
	

}
