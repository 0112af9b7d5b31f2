/*
 * Marks an editor class with the action type it edits; one per class and not inherited.
 */
using System;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	[AttributeUsage (AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
	sealed class ActionEditorAttribute : Attribute
	{
		public Type ActionType
		{
			get;
			set;
		}

		public ActionEditorAttribute (Type actionType)
		{
			ActionType = actionType;
		}
	}
}
