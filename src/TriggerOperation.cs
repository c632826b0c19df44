/*
 * A trigger computed from a list of other triggers. On enable, it resolves each container to a
 * trigger and subscribes to all of them; then the subclass's UpdateValue recomputes the value
 * whenever any of them changes. Enabling alone computes no value, and on disable it unsubscribes.
 */
using System.Collections.Generic;

public abstract class TriggerOperation : Trigger
{
    public List<ITriggerContainer> Triggers;

    private List<ITrigger> usedTriggers;
    public List<ITrigger> UsedTriggers
    {
        get { return usedTriggers; }
        private set
        {
            // Unsubscribes from the previous list before taking the new one, so disabling and then
            // enabling again does not add duplicate handlers.
            if(usedTriggers != null)
            {
                foreach(var trigger in usedTriggers)
                {
                    trigger.Property.ValueChanged -= Property_ValueChanged;
                }
            }
            usedTriggers = value;
            if(usedTriggers != null)
            {
                foreach(var trigger in usedTriggers)
                {
                    trigger.Property.ValueChanged += Property_ValueChanged;
                }
            }
        }
    }

    void Property_ValueChanged(object sender, ValueChangeEventArgs<bool> e)
    {
        UpdateValue(usedTriggers);
    }

    protected abstract void UpdateValue(List<ITrigger> triggers);

    public void OnEnable()
    {
        var usedTriggers = new List<ITrigger>();
        foreach(var triggerContainer in Triggers)
        {
            usedTriggers.Add(triggerContainer.Result);
        }
        UsedTriggers = usedTriggers;
    }

    public void OnDisable()
    {
        UsedTriggers = null;
    }
}
