/*
 * Sends a push notification and targets no device. Invoke builds an alternating name/value
 * parameter list from the message fields and posts it with Api.Command.Push; its device, filter
 * and origin arguments are ignored. The rule text uses fixed English strings. Receivers are
 * compared in order by ActionEquals but hashed order-independently, which still gives equal
 * sequences equal hashes.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Actions
{
	/// <summary>
	/// Both arrays are empty: no output device types and no affected value log types.
	/// </summary>
	[Action(OutputDeviceTypes = new System.Type[] { },
		AffectedValueLogTypes = new ValueLogType[] { })]
	public class NotifyAction : BaseAction
	{
		public bool Silent { get; set; }
		public string Type { get; set; }
		public string Title { get; set; }
		public string Message { get; set; }
		public string JsonData { get; set; }
		public long[] Receivers { get; set; }

		public override string ToString()
		{
			return string.Format("NotifyAction{6} (Silent={0}, Type={1}, Title={2}, Message={3}, JsonData={4}, Receivers=[{5}])",
				Silent, Type, Title, Message, JsonData, (Receivers != null)? string.Join(", ", Receivers) : null, OneTimeOnly? " once" : string.Empty);
		}

		public override string ToString(IPlatform platform, IDeviceManager deviceManager, string format)
		{
			if (format == BaseAction.FormatInfo)
				return "to mobile app";

			if(string.IsNullOrEmpty(format) || format == BaseAction.FormatMain)
				return "Send notification";

			return string.Empty;
		}

		protected override DeviceIcon GetDefaultIcon()
		{
			return DeviceIcon.Notification;
		}

		public override void Invoke(Device nullDevice, ValueLogType[] nullAllowedValueTypeChanges, ChangeOrigin dummyOrigin)
		{
			// Names and values alternate in one list. "silent" and "title" are always sent, title
			// even when null; type, message and data are sent only when non-empty.
			List<object> parameters = new List<object>();

			parameters.Add("silent");
			parameters.Add(Silent);

			if (!string.IsNullOrEmpty(Type))
			{
				parameters.Add("type");
				parameters.Add(Type);
			}

			parameters.Add("title");
			parameters.Add(Title);

			if (!string.IsNullOrEmpty(Message))
			{
				parameters.Add("message");
				parameters.Add(Message);
			}

			if (!string.IsNullOrEmpty(JsonData))
			{
				parameters.Add("data");
				parameters.Add(JsonData);
			}

			// Receivers go as a JSON array string, for example [12,34].
			if (Receivers != null && Receivers.Length > 0)
			{
				parameters.Add("mobile-device-ids");
				parameters.Add(JsonConvert.SerializeObject(Receivers));
			}

			// The parameters are handed over as a flat object array in the order added.
			new Api(Api.Command.Push, null).PostAsync("0",
				r => { var rc = r.Code; },
				 parameters.ToArray());
		}

		public override BaseAction CloneAction()
		{
			// Receivers is copied into a new array, so changing the clone's array leaves the
			// original untouched.
			return new NotifyAction
			{
				OneTimeOnly = OneTimeOnly,
				Silent = Silent,
				Type = Type,
				Title = Title,
				Message = Message,
				JsonData = JsonData,
				Receivers = Receivers != null ? Receivers.ToArray() : null
			};
		}

		public override bool ActionEquals(BaseAction other)
		{
			var action = other as NotifyAction;

			if (action == null)
				return false;

			// Receivers match when they are the same reference, including both null, or when both
			// hold the same IDs in the same order.
			return Silent == action.Silent
				&& Type == action.Type
				&& Title == action.Title
				&& Message == action.Message
				&& JsonData == action.JsonData
				&& (Receivers == action.Receivers
					|| (Receivers != null && action.Receivers != null && Receivers.SequenceEqual(action.Receivers)));
		}

		public override int ActionGetHashCode()
		{
			// Order of receivers is changed by reordering
			int ret = HashHelper.GetHashCode(Silent, Type, Title, Message, JsonData);
			return 31 * ret + HashHelper.GetHashCodeForOrderNoMatterCollection(Receivers);
		}
	}
}
