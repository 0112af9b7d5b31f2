/*
 * Action that does nothing. It targets no device types, declares only ValueLogType.NA as affected,
 * keeps the base no-op Invoke and has no localized text.
 */
using TorsaRex.Core.Lib.Model;
namespace TorsaRex.Core.Lib.IFTTT.Actions
{
    [Action(OutputDeviceTypes = new System.Type[] {}, AffectedValueLogTypes = new[] {ValueLogType.NA})]
    public class VoidAction : BaseAction
    {
        public override string ToString()
        {
            return string.Format("VoidAction{0}", OneTimeOnly ? " once" : string.Empty);
        }

        public override string ToString(IPlatform platform, IDeviceManager deviceManager, string format)
        {
            return string.Empty;
        }

        public override BaseAction CloneAction()
        {
            return new VoidAction()
            {
                OneTimeOnly = this.OneTimeOnly
            };
        }

        public override bool ActionEquals(BaseAction other)
        {
            // Any two VoidActions are equal, so the constant hash 0 stays consistent with this
            // equality.
            return other is VoidAction;
        }

        public override int ActionGetHashCode()
        {
            return 0;
        }
    }
}
