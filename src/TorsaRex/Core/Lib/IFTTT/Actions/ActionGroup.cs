/*
 * Composite action that holds child actions and treats them as one. Invoking, target devices,
 * affected value types, cloning and equality all delegate to the children and combine their
 * results.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Model;
namespace TorsaRex.Core.Lib.IFTTT.Actions
{
    public class ActionGroup : BaseAction
    {
        public List<BaseAction> ChildActions { get; set; }

        /// <summary>
        /// Rebuilt from the children on every read, so adding to the returned set changes nothing.
        /// JsonIgnore keeps this derived set out of the Newtonsoft JSON output.
        /// </summary>
        [JsonIgnore]
        public override HashSet<long> OutputDeviceIDs => new HashSet<long>(ChildActions.SelectMany(action => action.OutputDeviceIDs));

        public ActionGroup()
        {
            ChildActions = new List<BaseAction>();
        }

        public override void Invoke(Device device, ValueLogType[] allowedValueTypeChanges, ChangeOrigin origin)
        {
            // Children run in list order, all on the same device; each applies its own device-type
            // check and allowedValueTypeChanges filter.
            foreach (var action in ChildActions)
            {
                action.Invoke(device, allowedValueTypeChanges, origin);
            }
        }

        public override string ToString()
        {
            return $"ActionGroup [{string.Join(", ", ChildActions)}]";
        }

        public override string ToString(IPlatform platform, IDeviceManager deviceManager, string format)
        {
            return "ActionGroup";
        }

        public override IEnumerable<ValueLogType> GetAffectedValueLogTypes()
        {
            // Union of the children's types with duplicates removed; the group has no
            // ActionAttribute of its own for the base lookup.
            return ChildActions.SelectMany(a => a.GetAffectedValueLogTypes()).Distinct();
        }

        public override BaseAction CloneAction()
        {
            var ret = new ActionGroup();
            ret.ChildActions.AddRange(ChildActions.Select(a => a.CloneAction()));
            return ret;
        }

        public override bool ActionEquals(BaseAction other)
        {
            var otherGroup = other as ActionGroup;
            // A null other, or an action that is not a group, is never equal.
            if (otherGroup == null)
            {
                return false;
            }

            // Child order is ignored, which matches the order-independent hash below.
            return ChildActions.Count == otherGroup.ChildActions.Count &&
                   ChildActions.All(a => otherGroup.ChildActions.Any(b => b.ActionEquals(a)));
        }

        public override int ActionGetHashCode()
        {
            return HashHelper.GetHashCodeForOrderNoMatterCollection(ChildActions.Select(a => a.ActionGetHashCode()));
        }
    }
}
