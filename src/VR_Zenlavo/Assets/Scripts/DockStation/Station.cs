using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DockStation
{
    /// <summary>
    /// The framework's start. Once every module of the scene has docked, it updates their parameters,
    /// initializes them and launches those whose initialization succeeded; the scene's buttons send
    /// their directives to the core through it.
    /// </summary>
    public class Station : MonoBehaviour
    {
        private static readonly List<Module> modules = new List<Module>();

        internal static void Dock(Module module)
        {
            modules.Add(module);
        }

        internal static Module FindModule(Predicate<Module> match)
        {
            modules.RemoveAll(m => m == null);
            return modules.Find(match);
        }

        private void Start()
        {
            modules.RemoveAll(m => m == null);
            Module[] docked = modules.ToArray();
            foreach (Module module in docked)
                module.UpdateParameters();
            foreach (Module module in docked.Where(m => m.Initialize()).ToArray())
                module.LaunchModule();
        }

        public void SendDirective(string directive)
        {
            ICore core = FindModule(m => m is ICore) as ICore;
            if (core != null && core.GetListOfUsedDirectives().Contains(directive))
                core.SendDirective(directive);
            else
                Debug.LogWarningFormat("Station: no core takes the directive \"{0}\"", directive);
        }
    }
}
