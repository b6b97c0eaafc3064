// Stand-in for the PlayMaker asset's PlayMakerFSM: not PlayMaker. The FSM keeps every state it is
// set to, in order; the host plays the actions of the states it needs.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		public readonly List<string> states = new List<string>();

		public void SetState(string stateName) => states.Add(stateName);
	}
}

public class PlayMakerFSM : MonoBehaviour
{
	public Fsm Fsm { get; } = new Fsm();
}
