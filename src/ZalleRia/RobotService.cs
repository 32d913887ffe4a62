/*
 * Tracks robots in three lists: ids known to the app (robot_numbers), ids that have connected
 * (robots), and RobotPlayer slots bound to connected ids. Slots are filled strictly in index
 * order, each taking the first connected id not yet bound. Every static member goes through the
 * last instance whose Awake or Instance ran.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalleRia {
	using Callback = ServerService.Callback;
	public class RobotService : MonoBehaviour {
		[SerializeField]
		private GameEvent newConnection;

		List<string> robots = new List<string>();

		List<string> robot_numbers = new List<string>();

		List<RobotPlayer> robot_players = new List<RobotPlayer>();

		static RobotService instance = null;

		void Awake() {
			instance = this;
		}

		public RobotService Instance() {
			instance = this;
			return instance;
		}

		static void ClearRobotNumbers() {
			instance.robot_numbers.Clear();
		}

		public static bool AddRobot(string robot_number) {
			return instance.addRobot(robot_number);
		}

		/// <summary>
		/// Duplicates are ignored and do not raise newConnection.
		/// </summary>
		bool addRobot(string robot_number) {
			if (robots.Contains(robot_number))
				return false;
			robots.Add(robot_number);
		    newConnection.Raise();
			return true;
		}

		public static bool Add(string robot_number) {
			return instance.add(robot_number);
		}

		bool add(string robot_number) {
			if (robot_numbers.Contains(robot_number))
				return false;
			robot_numbers.Add(robot_number);
			return true;
		}

		static List<string> UnconnectedRobots {
			get { return instance.unconnectedRobots; }
		}


		/// <summary>
		/// True when the id is in the connected list; unconnectedRobots uses it to keep known ids
		/// that have not connected.
		/// </summary>
		bool hasPlayerSO(string id) {
			for(int i=0;i<robots.Count;i++){
				if(robots[i]==id){ return true;}
			}
			return false;
		}

		List<string> unconnectedRobots {
			get {
				List<string> unconnected = new List<string>();
				for (int i=0; i < robot_numbers.Count; i++) {
					if (!hasPlayerSO(robot_numbers[i]))
						unconnected.Add(robot_numbers[i]);
				}
				return unconnected;
			}
		}
		public static bool ConnectRobot(int atIndex, RobotPlayer r) {
			return instance.connectRobot(atIndex, r);
		}

		bool connectRobot(int atIndex, RobotPlayer r) {
			// An already filled slot counts as success without binding anything.
			if (isRobotConnected(atIndex))
				return true;

			string free_connection = hasFreeConnection();
			if (free_connection == null) {
				return false;
			} else {
				// Binds only the next slot in order. With two players bound, index 2 succeeds and
				// index 3 fails even if a free id exists.
				if (robot_players.Count == atIndex) {
					r.index = atIndex;
					r.id = free_connection;
					robot_players.Add(r);
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Returns the first connected id not bound to a player, or null.
		/// </summary>
		string hasFreeConnection() {
			for(int i=0;i<robots.Count;i++){
				if (!isRobotConnected(robots[i]))
					return robots[i];
			}
			return null;
		}

		bool isRobotConnected(string id) {
			for(int i=0;i<robot_players.Count;i++){
				if(id == robot_players[i].id)
					return true;
			}
			return false;
		}

		public static bool HasConnectedRobotOrPlayer(int atIndex) {
			return instance.hasConnectedRobotOrPlayer(atIndex);
		}

		/// <summary>
		/// True if the slot is filled or a free connected id could fill it.
		/// </summary>
		bool hasConnectedRobotOrPlayer(int atIndex) {
			if (isRobotConnected(atIndex))
				return true;
			if (hasFreeConnection() != null)
				return true;
			return false;
		}

		public static RobotPlayer HasPlayer(int atIndex) {
			return instance.playerConnected(atIndex);
		}

		RobotPlayer playerConnected(int atIndex) {
			for(int i=0;i<robot_players.Count;i++){
				if(atIndex == robot_players[i].index){
					return robot_players[i];
				}
		}
			return null;
		}

		/// <summary>
		/// Matches by slot index, unlike the overload above, which matches by id.
		/// </summary>
		bool isRobotConnected(int atIndex) {
			for(int i=0;i<robot_players.Count;i++){
				if(atIndex == robot_players[i].index)
					return true;
			}
			return false;
		}
	}
}
