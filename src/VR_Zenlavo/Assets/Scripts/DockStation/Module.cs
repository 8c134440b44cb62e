using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace DockStation
{
    /// <summary>
    /// A part of the game that docks at the station: it offers interfaces, finds the modules that offer
    /// the ones it needs, takes its parameters from the PreBuildConfig and is launched by the station.
    /// </summary>
    public class Module : MonoBehaviour
    {
        protected List<Type> lstOptionalInterfacesModules = new List<Type>();
        /// <summary>Field name to the config key that sets it after DoUpdateParameters.</summary>
        protected Dictionary<string, PreBuildConfig.KEYS> dicUpdates = new Dictionary<string, PreBuildConfig.KEYS>();
        internal readonly List<Type> registeredInterfaces = new List<Type>();
        private bool isInterfaceMissing;

        protected virtual void Awake()
        {
            Station.Dock(this);
        }

        protected void RegisterInterfaces(Type[] interfaces)
        {
            registeredInterfaces.AddRange(interfaces);
        }

        public T GetModuleWithInterface<T>() where T : class
        {
            T module = Station.FindModule(m => m.registeredInterfaces.Contains(typeof(T))) as T;
            if (module == null && !lstOptionalInterfacesModules.Contains(typeof(T)))
            {
                Debug.LogError(GetType().Name + ": no module with interface " + typeof(T).Name, this);
                isInterfaceMissing = true;
            }
            return module;
        }

        protected virtual bool Initialization()
        {
            return !isInterfaceMissing;
        }

        public virtual void LaunchModule()
        {
            DebugMessage("launched");
        }

        protected virtual void DoUpdateParameters()
        {
            dicUpdates.Clear();
        }

        internal void UpdateParameters()
        {
            DoUpdateParameters();
            foreach (KeyValuePair<string, PreBuildConfig.KEYS> update in dicUpdates)
            {
                FieldInfo field = GetType().GetField(update.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                field.SetValue(this, PreBuildConfig.GetParameter(update.Value, this, (string)field.GetValue(this)));
            }
        }

        internal bool Initialize()
        {
            return Initialization();
        }

        protected void DebugMessage(string format, params object[] args)
        {
            Debug.Log(GetType().Name + ": " + (args.Length == 0 ? format : string.Format(format, args)), this);
        }
    }
}
