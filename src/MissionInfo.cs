using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This data contains sctrachceholders for all the static information generated around our level.
/// </summary>
/// 
// IT CONTAINS MISSION INFO TO GET US TO THE LEVEL, LEVEL TILE INFO TO GENERATE, AND MISSION TILE INFO TO TRACK

[Serializable]
public class MissionInfo {

	//! This is data you should NOT CHANGE
	public int Seed;
	public WorldTileSetSROBJ World;
	public int StartingDifficulty;
	public int ReconCount;
	public int ReconFoundCount;
	public int GridXMax = 5; //this were added later
	public int GridYMax = 5;
	public  MissionTypeSROBJ Mission;
	public int CompletedEngage;
	public int CompletedStrike;
	public int CompletedAccess;
	//! endDONTEDIT

	//! This is RUNTIME DATA This should keep track of mission state
	public List<int> EventTileIndexes; //! index of the current active mission tiles

	public List<TileInfo> MissionTileInfos; //This is the changing set of data that we save out and use to inform the level selectorscene
	
	public void AddMissionTileIndex(int NewIndex) {
		if(EventTileIndexes == null) {
			EventTileIndexes = new List<int>();
		}
		EventTileIndexes.Add(NewIndex);
	}

	public void AddMissionTileInfo(int Index, TileInfo NewInfo) {
		if(MissionTileInfos == null) {
			MissionTileInfos = new List<TileInfo>();
		}
		// Throws if no index was added first; an info whose index is not an event tile is dropped.
		if(EventTileIndexes.Contains(Index)) {
			MissionTileInfos.Add (NewInfo);
		}
	}

	/// <summary>
	/// Counters are rebuilt on every call and stop at the first incomplete tile, so they only hold
	/// full totals when this returns true.
	/// </summary>
	public bool CheckForMissionComplete() {
		CompletedEngage = 0;
		CompletedAccess = 0;
		CompletedStrike = 0;
		// Throws if MissionTileInfos was never created; an empty list counts as complete.
		for(int i = 0; i < MissionTileInfos.Count; i++) {
			if(MissionTileInfos[i].myTileState != TileInfo.tileState.completed) {
				return false;
			}else{
				// One tile can add to more than one counter when it allows several actions.
				if(MissionTileInfos[i].myObjInfo.CanAttack) {
					CompletedEngage++;
				}
				if(MissionTileInfos[i].myObjInfo.CanStrike) {
					CompletedStrike++;
				}
				if(MissionTileInfos[i].myObjInfo.CanHack) {
					CompletedAccess++;
				}
			}
		}
		return true;
	}
	
}
