// Stand-in for the PlayMaker state-machine component (PlayMakerFSM): the host gives it its states as
// actions; the active state's action runs each frame, an event makes the state of its name active,
// and Vector3 variables are kept by name. States and variables live in fields that Instantiate
// copies, and each action is handed the FSM it runs on, so a clone acts on itself.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FsmState
{
	public string name;
	public Action<PlayMakerFSM> action;
}

public class PlayMakerFSM : MonoBehaviour
{
	public List<FsmState> states = new List<FsmState>();
	// No state is active until an event names one.
	public string activeStateName;
	public Dictionary<string, Vector3> vector3Variables = new Dictionary<string, Vector3>();

	public Fsm Fsm { get { return new Fsm(this); } }
	public FsmVariables FsmVariables { get { return new FsmVariables(this); } }
	public string ActiveStateName { get { return activeStateName; } }

	// A state given again under the same name replaces the earlier one.
	public void AddState(string name, Action<PlayMakerFSM> action)
	{
		FsmState _state = new FsmState { name = name, action = action };
		int _i = states.FindIndex(s => s.name == name);
		if (_i < 0)
			states.Add(_state);
		else
			states[_i] = _state;
	}

	internal bool __HasState(string pName) { return states.Exists(s => s.name == pName); }

	void Update()
	{
		if (activeStateName == null)
			return;
		FsmState _state = states.Find(s => s.name == activeStateName);
		if (_state != null && _state.action != null)
			_state.action(this);
	}
}

public class Fsm
{
	readonly PlayMakerFSM __owner;
	internal Fsm(PlayMakerFSM pOwner) { __owner = pOwner; }

	public string ActiveStateName { get { return __owner.activeStateName; } }

	// An event naming no state of this FSM is ignored.
	public void Event(string eventName)
	{
		if (__owner.__HasState(eventName))
			__owner.activeStateName = eventName;
	}
}

public class FsmVariables
{
	readonly PlayMakerFSM __owner;
	internal FsmVariables(PlayMakerFSM pOwner) { __owner = pOwner; }

	public FsmVector3 GetFsmVector3(string name) { return new FsmVector3(__owner, name); }
}

// A named Vector3 variable of an FSM; reading one never set gives Vector3.zero, setting it creates it.
public class FsmVector3
{
	readonly PlayMakerFSM __owner;
	readonly string __name;
	internal FsmVector3(PlayMakerFSM pOwner, string pName) { __owner = pOwner; __name = pName; }

	public string Name { get { return __name; } }

	public Vector3 Value
	{
		get
		{
			Vector3 _value;
			return __owner.vector3Variables.TryGetValue(__name, out _value) ? _value : Vector3.zero;
		}
		set { __owner.vector3Variables[__name] = value; }
	}
}
