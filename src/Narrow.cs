/*
 * Shows both spheres DefaultDelay after activation and hides them at once on deactivation, on top
 * of Default's handling of all children.
 */
using UnityEngine;

public class Narrow : Default
{
    public GameObject LeftSphere;
    public GameObject RightSphere;

    public override void ActivateExtension(bool activate)
    {
        base.ActivateExtension(activate);

        if (activate)
            Engine.TaskScheduler.CreateTask(() => Enabled = true, DefaultDelay);
        else
            Enabled = false;
    }

    protected bool Enabled
    {
        set { LeftSphere.SetActive(value); RightSphere.SetActive(value); }
    }
}
