/*
 * Singleton that switches between per-state key controllers, calling ExitState on the old
 * controller before EnterState on the new one, and releases every registered controller when
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;


internal class Ingame_StateMachine : SingletonMonoBehaviour<Ingame_StateMachine>
{
	private IngameState currentState;
	private IKeyController currentController;
	private Dictionary<IngameState, IKeyController> entry = new Dictionary<IngameState, IKeyController>();
    
	public void Init()
	{
	}

	public void SetCurrentState(IngameState state)
	{
		// The Dictionary indexer throws for an unregistered state; a null registration leaves the
		// current state unchanged.
		if (this.entry[state] != null)
		{
            if (this.currentController != null)
            {
                this.currentController.ExitState();
            }

			this.currentState = state;
			this.currentController = this.entry[state];

			this.currentController.EnterState();
		}
	}

	private void OnDestroy()
	{
		foreach (var pair in entry)
			pair.Value.Release();
	}
}
