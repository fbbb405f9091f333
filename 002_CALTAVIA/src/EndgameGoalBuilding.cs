/*
 * Drives a goal building's flag indicator from its endgame goal's state, which is fetched again by
 * id every frame. Initialize must run first, because Update does nothing while no goal has been
 * loaded.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class EndgameGoalBuilding : MonoBehaviour
{
	public WorldFlagIndicatorGroup Flags;
	public ClickableWorldBuilding WorldBuilding;
	
	private EndgameGoal CurrentEndgameGoal;
	private int EndgameGoalId;

	public void Initialize (int id)
	{
		EndgameGoalId = id;
		CurrentEndgameGoal = GameApi.Instance.GetEndgameGoal (id);

		// Shifts the building by a fixed offset along z each time Initialize runs.
		transform.position += new Vector3(0, 0, -0.256f);
	}

	private void Update ()
	{
		if (CurrentEndgameGoal != null)
		{
			CurrentEndgameGoal = GameApi.Instance.GetEndgameGoal (EndgameGoalId);
			var state = CurrentEndgameGoal.CurrentState (GameApi.Instance.GetServerTime ());
			switch (state) 
			{
				case EndgameGoal.EndgameStateType.LOCKED:
					// Progress counts down while locked, e.g. 25 percent progress gives a flag
					// value of 0.75.
					Flags.Value = 1f - CurrentEndgameGoal.ProgressPercent (GameApi.Instance.GetServerTime ()) / 100f;
					break;
				case EndgameGoal.EndgameStateType.OCCUPYING:
					Flags.Value = CurrentEndgameGoal.ProgressPercent (GameApi.Instance.GetServerTime ()) / 100f;
					break;
				case EndgameGoal.EndgameStateType.VACANT:
					Flags.Value = 0;
					break;
				case EndgameGoal.EndgameStateType.OCCUPIED:
					Flags.Value = 1;
					// Any other state leaves the flag value unchanged.
					break;
			}
		}
	}
}
