/*
 * Base controller for the connectivity screens. On startup and on state changes it instantiates
 * the current state's UI prefab as a container, transitions the earlier containers off, and
 * records that container's callback ids in callback_id for decisions to read. Subclasses override
 * create, Done and TransitionToState, and set Next to name the following screen when Done stops
 * the AI.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleRia;

public class ConnectivityAIStateController : AI_StateController
{

	public float timer;


	public List<UIContainer> containers = new List<UIContainer>();
	public string callback_id = string.Empty;
	public bool callback_receieved;
	public string Next = string.Empty;
	public string ID = string.Empty;

	public COREAudioPlayer audioplayer;
	public CoreUIBase textfield;



	public UIContainer current_container;
	public ConnectivityNavigationState navigationState;

   
	/// <summary>
	/// Passing null keeps the existing container list. The fields are reset and currentState set to
	/// startState before create, so the start state's UI is built.
	/// </summary>
	public virtual void StartUpAI(List<UIContainer>containers_) {

		if (containers_ != null) {
			containers = containers_;
		}

		aiActive = true;
		timer = 0.0f;
		callback_id = string.Empty;
		callback_receieved = false;
		done = false;
        currentState = startState;
        create();

	}
	private void cleanup() {

		int total = containers.Count;
		// Keeps the first four containers and destroys the rest; with six, indices 4 and 5 are
		// destroyed and two entries are removed.
		if (total > 4) {
			int diff = total - 4;
			for (int i = 4; i <total; i++) {
				Destroy (containers [i].gameObject);
				containers [i] = null;
			}
			containers.RemoveRange (4, diff);
		}
	}
	protected void transitionOff() {
		for (int i = 0; i < containers.Count; i++) {
			containers [i].transitionOff(); 
		}
	}

	protected void callback(UIContainer container) {
		container.callback((s)=> { 
			Debug.Log("callback " + s);
			callback_id = s;
			callback_receieved =true;
		});
	}

	virtual protected void Done() {
		done =true;
		aiActive = false;

	}
	virtual protected void playTransitionSound() {
		audioplayer.Play(0);

	}

	virtual public string debug()
	{
		string msg = string.Empty;
		msg += gameObject.name + " -  " + currentState.name + "  active = " + aiActive + "\n";
		msg += "nav - " + navigationState.path.ToString() + "\n";
		return msg;
	}

	virtual protected bool create() {

		// Returns false without side effects when the state has no prefab, and subclasses then
		// skip transitionOn.
		GameObject prefab = (currentState as AIConnectivityState).ui_container;
		if (prefab != null) {
			GameObject instance = Instantiate (prefab, transform);
			UIContainer container_ = instance.GetComponent<UIContainer>();
			container_.initialize();


			callback(container_);
			// This runs before the Add, so only the older containers are transitioned off and the
			// new one is not.
			transitionOff ();
			containers.Add (container_);
			playTransitionSound ();
			current_container = container_;
			return true;
		}
		return false;
	}


	protected UIContainer findContainer(string container_id) {
		// Searches from the end, so the most recently added container with a matching id wins.
		for(int i = containers.Count-1; i > -1;i--) {
			if (containers[i].id == container_id) {
				return containers[i];
			}
		}
		return null;
	}

	protected ZalleRia.CoreUIBase find(string container_id, string child_id) {
		ZalleRia.UIContainer container = findContainer(container_id);
		if (container != null) {
			return container.find(child_id);
		}

		return null;
	}

}
