using DockStation;

/// <summary>A module that the input manager drives: each of its axes calls SetAxisValue.</summary>
public abstract class MControllerBase : Module
{
    protected abstract string[] axies_ { get; }

    public abstract void SetAxisValue(string axisName, float value);

    protected override bool Initialization()
    {
        IInputManager inputManager = GetModuleWithInterface<IInputManager>();
        if (inputManager != null)
            foreach (string axis in axies_)
                inputManager.SubscribeOnAxis(axis, SetAxisValue, this);
        return base.Initialization();
    }
}
