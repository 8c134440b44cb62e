/*
 * Base game module for the ICore interface: it reports the directive names it accepts and forwards
 * each directive to the virtual SendDirective. Both are empty here, and subclasses override them
 * to list and handle their own directives.
 */
using UnityEngine;
using DockStation;

public class MGame : Module, ICore
{
    public GameObject screenGame;

    #region ICore
    public virtual string[] listOfCoreDerectives
    {
        get
        {
            return new string[] { };
        }
    }

    #region Awake
    protected override void Awake()
    {
        base.Awake();
    }

    protected override bool Initialization()
    {
        return base.Initialization();
    }

    public override void LaunchModule()
    {
        base.LaunchModule();
    }
    #endregion

    string[] ICore.GetListOfUsedDirectives()
    {
        return listOfCoreDerectives;
    }

    void ICore.SendDirective(string directive)
    {
        SendDirective(directive);
    }

    protected virtual void SendDirective(string directive)
    {
    }
    #endregion
}
