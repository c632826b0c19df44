/*
 * Serializable IUnifiedContainer of ITrigger, used by Triggerable and TriggerOperation.
 */
using System;

[Serializable]
public class ITriggerContainer : IUnifiedContainer<ITrigger>
{
}
