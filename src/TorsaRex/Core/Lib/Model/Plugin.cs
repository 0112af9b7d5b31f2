/*
 * Base class for plugins. Subclasses add their device model, presence system and person types to
 * three lists, which the constructor creates empty. They may override OnStart and OnStop, which do
 * nothing here. TorsaRexManager can only be set from inside this assembly.
 */
using System;
using System.Collections.Generic;

namespace TorsaRex.Core.Lib.Model
{
    public abstract class Plugin
    {
        public virtual TorsaRexManager TorsaRexManager { get; internal set; }
        public List<Type> DeviceModels { get; private set; }
        public List<Type> PresenceSystems { get; private set; }
        public List<Type> PersonTypes { get; private set; }

        public Plugin()
        {
            this.DeviceModels = new List<Type>();
            this.PresenceSystems = new List<Type>();
            this.PersonTypes = new List<Type>();
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnStop()
        {
        }
    }
}
