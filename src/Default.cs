/// <summary>
/// This level switches all of its children on when it activates. When it deactivates, it hides them
/// after DefaultDelay, and only if the level is not active again by then.
/// </summary>
public class Default : LevelBase
{
    public override void ActivateExtension(bool activate)
    {
        if (activate)
            Enabled = true;
        else
            Engine.TaskScheduler.CreateTask(() =>
            {
                if (!Active)
                    Enabled = false;
            }, DefaultDelay);
    }

    bool Enabled
    {
        set
        {
            for (var i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.SetActive(value);
        }
    }
}
