/*
 * Turns a text script, one command per line, into a single byte stream for the robot.
 * ActionCompiler splits the text into lines and hands each one to an ActionCompilerCommand. That
 * class matches the first word against the Cmd names, reads the remaining words by position and
 * packs one record with its own ActionPacker. Each record starts with a 4-byte total length and a
 * 2-byte Cmd code, followed by that command's arguments. command() then joins the records in
 * script order and leaves out any line that produced none.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ActionCompiler
{
	/// <summary>
	/// Compiled records in script order; compile() rebuilds the list and command() reads it.
	/// </summary>
	List<ActionCompilerCommand> commands = new List<ActionCompilerCommand>();


	/// <summary>
	/// Compiles immediately, so command() can be called straight after construction.
	/// </summary>
	public ActionCompiler(string t)
	{
		compile (t);
	}

	/// <summary>
	/// Parse errors in a line, such as missing words or bad numbers, throw out of the constructor
	/// and stop the compile with the list only partly filled.
	/// </summary>
	private void compileLine(string line)
	{
		Debug.Log(line);
		ActionCompilerCommand c = new ActionCompilerCommand(line);
		commands.Add(c);
	}

	/// <summary>
	/// Each call replaces the previous result. Lines of two characters or fewer, such as empty
	/// lines, are skipped.
	/// </summary>
	public void compile(string t)
	{
		commands.Clear ();

		string[] l = t.Split('\n');

		for (int i = 0; i < l.Length; i++) {
			if(l[i].Length > 2)
			compileLine(l[i]);	
		}
	}

	public byte[] command()
	{
		// The first pass sums the record lengths so the output array is allocated once; a line
		// without a record adds 0 through Size.
		UInt32 size = 0;

		for (int i = 0; i < commands.Count; i++) {
			size += commands[i].Size;
		}

		byte[] bb = new byte[size];

		// Write offset into bb. A 13-byte LABEL record followed by a 6-byte WAIT_ALL record is
		// written at offsets 0 and 13, giving a 19-byte result.
		int inset = 0;

		for (int i = 0; i < commands.Count; i++) {
			// A word the compiler doesn't know has no record and adds nothing.
			if (commands[i].Bytes == null) continue;
			Array.Copy(commands[i].Bytes,0,bb,inset,commands[i].Size);
			inset += (int)commands[i].Size;
		}


		// An empty script, or one with no recognised commands, gives a zero-length array.
		return bb;
	}
}

/// <summary>
/// Builds one record at a time in a reused 1024-byte buffer: call reset(), add the fields in wire
/// order, then call finalize(). The first field added must be a 4-byte placeholder, because
/// finalize() overwrites bytes 0-3 with the record length. A record longer than the buffer throws
/// from the array writes.
/// </summary>
public class ActionPacker
{
	UInt32 iInset = 0;

	/// <summary>
	/// Never cleared between records; finalize() copies only the bytes written since the last
	/// reset().
	/// </summary>
	byte[] bb = new byte[1024];

	public ActionPacker()
	{

	}

	public void reset()
	{
		iInset = 0;
	}

	public void add(UInt16 ui16)
	{
		byte[] b = MemoryUtil.bitConvert(ui16);
		Array.Copy(b,0,bb,iInset,2);
		iInset+=2;
	}

	public void add(UInt32 ui32)
	{
		byte[] b = MemoryUtil.bitConvert(ui32);
		Array.Copy(b,0,bb,iInset,4);
		iInset+=4;
	}

	/// <summary>
	/// A string is written as a length byte, its ASCII bytes, then a 0 terminator, and the length
	/// byte counts the terminator. Assuming one byte per character, "start" becomes 6, five
	/// characters and 0, which is 7 bytes. The length is cast to a byte, so it only holds strings
	/// of up to 254 characters.
	/// </summary>
	public void add(string str)
	{
		bb[iInset] = (byte)(str.Length+1);
		iInset+=1;
		byte[] b = MemoryUtil.getAsciiBytes(str);
		Array.Copy(b,0,bb,iInset,b.Length);
		iInset+=(UInt32)b.Length;
		bb[iInset] = 0;
		iInset++;
	}

	public void add(byte b)
	{
		bb[iInset] = b;
		iInset++;
	}

	/// <summary>
	/// Patches the leading placeholder with the total length, then returns a new array of exactly
	/// that length, so later reuse of the buffer does not change records already returned. "LABEL
	/// start" comes to 4 + 2 + 7 = 13 bytes, and its first field holds 13.
	/// </summary>
	public byte[] finalize()
	{
		byte[] b32 = MemoryUtil.bitConvert (iInset);
		Array.Copy (b32,0,bb,0,4);

		byte[] rr = new byte[iInset];

		for(int i = 0;i < iInset;i++)
		{
			rr[i] = bb[i];
		}
		return rr;
	}
}

/// <summary>
/// One compiled script line. The constructor does all the work; afterwards Bytes holds the finished
/// record, or null if the first word matched no Cmd name or a name that has no packing branch.
/// </summary>
public class ActionCompilerCommand
{
	private UInt16 cmd;
	/// <summary>
	/// Never assigned, so it stays 0 and only reserves the 4-byte length slot that
	/// ActionPacker.finalize() fills in.
	/// </summary>
	private UInt32 size;
	/// <summary>
	/// The finished record; null until a branch in the constructor packs it.
	/// </summary>
	private byte[] b;
	/// <summary>
	/// The source line, kept only for the log entry in Size.
	/// </summary>
	private String _str = string.Empty;
	ActionPacker packer = new ActionPacker();

	/// <summary>
	/// The numbers are the 2-byte codes written into each record. The names are the exact words a
	/// script uses, matched case-sensitively by cmdFromCommand.
	/// </summary>
	public enum Cmd
	{
		NONE = 0,
		LABEL = 1090,
		GOTO = 1091,
		LOOP = 1092,
		END_LOOP = 1093,
		BREAK = 1094,
		MACRO = 1095,
		GOSUB = 1096,
		RETURN = 1097,		
		ACTION = 1099,
		TRIGGER = 1010,
		MOVE_MOTOR = 1020,
		MOVE_HEAD = 1021,
		ELBOW = 2024,
		WAV = 1040,
		WAV_RANDOM = 1041,
		DELAY = 1050,
		WAIT_MOTORS =	1051,
		WAIT_ONE_MOTOR = 1052,
		WAIT_WAV= 1054,
		WAIT_WALK= 1055,
		WAIT_TURN= 1056,
		WAIT_ALL= 1057,		
		WAIT_HEAD_MOTORS = 1058,
		WALK = 1060,
		LISTEN_DIR = 1070,
		LISTEN_KEYWORD = 1072,
		ACTION_CHOICE = 1071,
		LOOK = 2010,
		WAIT_MOTION = 2020,
		WAIT_FACE = 2021,
		WAIT_IDENTIFY = 2022,
		WAIT_TRAIN = 2023,
		WAIT_ACTION = 1059,		
		LOOK_LISTEN = 2011,
		ACTION_RANDOM = 1042,
		GOSUB_RANDOM = 1043,
		GOSUB_MODE = 1044,
		GOTO_MODE = 1045,
		DELETE_FACE = 2025
	}

	private enum LookTypes
	{
		MOTION = 0,
		FACE = 1,
		IDENTIFY = 2,
		TRAIN = 3
	}

	/// <summary>
	/// Words are split on single spaces, so two spaces in a row produce an empty word and shift the
	/// later arguments. Too few words throws IndexOutOfRangeException, and a non-numeric or
	/// out-of-range number throws from Parse.
	/// </summary>
	public ActionCompilerCommand(string t)
	{
		Debug.Log ("ActionCompilerCommand " + t);
		_str = t;
		string[] cmds = t.Split(' ');
		// A word matching no Cmd name gives NONE, which no branch handles, so b stays null.
		Cmd c = cmdFromCommand(cmds[0]);

		cmd = (UInt16)c;

		// These take one string argument: "LABEL start" packs the length, the code and "start".
		if(c == Cmd.LABEL ||
			c == Cmd.GOTO ||
			c == Cmd.GOSUB ||
			c == Cmd.MACRO||
			c == Cmd.ACTION||
			c == Cmd.TRIGGER||
			c == Cmd.WAV){
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(cmds[1]);
			b = packer.finalize();
		}
		else if(c == Cmd.WALK)
		{
			// The direction word is mapped by walkType, followed by a byte from the third word,
			// which must be in 0-255.
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(walkType(cmds[1]));
			packer.add(byte.Parse(cmds[2]));
			b = packer.finalize();
		}
		else if(c == Cmd.WAV_RANDOM  || c == Cmd.ACTION_RANDOM ||  c == Cmd.GOSUB_RANDOM)
		{
			// A string followed by two bytes taken from the third and fourth words.
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(cmds[1]);
			packer.add(byte.Parse(cmds[2]));
			packer.add(byte.Parse(cmds[3]));
			b = packer.finalize();
		}
		else if(c == Cmd.ELBOW){
			// Any word other than DOWN or GUN, including a misspelling, packs UP.
			byte type = (byte)ElbowTypes.UP;
			if(cmds[1] == "DOWN")
				type = (byte)ElbowTypes.DOWN;
			else if(cmds[1] == "GUN")
				type = (byte)ElbowTypes.GUN;
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(type);
			b = packer.finalize();
		}
		else if(c == Cmd.MOVE_MOTOR)
		{
			// An unknown motor name becomes HEAD_LR. The position must fit in a byte and the speed
			// in 16 bits.
			byte id = motorID(cmds[1]);
			byte pos = byte.Parse(cmds[2]);
			UInt16 spd = UInt16.Parse(cmds[3]);

			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(id);
			packer.add(pos);
			packer.add(spd);
			b = packer.finalize();
		}
		else if(c == Cmd.WAIT_ONE_MOTOR)
		{
			byte id = motorID(cmds[1]);
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(id);
			b = packer.finalize();
		}
		else if(c == Cmd.WAIT_ALL || 
			c == Cmd.WAIT_TURN || 
			c == Cmd.WAIT_WALK ||
			c == Cmd.WAIT_WAV || 
			c == Cmd.WAIT_HEAD_MOTORS || 
			c == Cmd.WAIT_MOTORS ||
			c == Cmd.RETURN || 
			c == Cmd.END_LOOP || 
			c == Cmd.BREAK ||
			c == Cmd.WAIT_ACTION ||
			c == Cmd.GOSUB_MODE ||
			c == Cmd.GOTO_MODE) {

			// These take no arguments and pack to 6 bytes: the length 6 and the code.
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			b = packer.finalize();
		}
		else if(c == Cmd.WAIT_TRAIN){
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			// A 16-bit number, then a byte.
			packer.add(UInt16.Parse(cmds[1]));
			packer.add(byte.Parse(cmds[2]));
			b = packer.finalize();
		}
		else if( c == Cmd.DELETE_FACE){
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(byte.Parse(cmds[1]));
			b = packer.finalize();
		}
		else if(c == Cmd.WAIT_MOTION)
		{
			// WAIT_MOTION, WAIT_FACE and WAIT_IDENTIFY share this layout: a 16-bit number, then
			// two strings.
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(UInt16.Parse(cmds[1]));
			packer.add(cmds[2]);
			packer.add(cmds[3]);
			b = packer.finalize ();
		}
		else if(c == Cmd.WAIT_FACE || c == Cmd.WAIT_IDENTIFY)
		{
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(UInt16.Parse(cmds[1]));
			packer.add(cmds[2]);
			packer.add(cmds[3]);
			b = packer.finalize ();
		}
		else if(c == Cmd.DELAY)
		{
			// Two forms are accepted. "DELAY 500" reads the time from the second word, while a
			// line whose second word is NONE, HEAD_LR or HEAD_UD reads it from the fourth. Either
			// way the record is 8 bytes.
			UInt16 delaytime = 0;
			if(cmds[1] == "NONE" || cmds[1] == "HEAD_LR" || cmds[1] == "HEAD_UD")
			{
				delaytime = UInt16.Parse(cmds[3]);
			}
			else
			{
				delaytime = UInt16.Parse(cmds[1]);
			}
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(delaytime);
			b = packer.finalize ();
		}
		else if(c == Cmd.LOOP)
		{
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			// The count is a 16-bit number, so at most 65535.
			packer.add(UInt16.Parse(cmds[1]));
			b = packer.finalize ();
		}
		else if(c == Cmd.LOOK)
		{			
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			// A look-type byte, a 16-bit number, then two strings.
			packer.add(lookType(cmds[1]));
			packer.add(UInt16.Parse(cmds[2]));
			packer.add(cmds[3]);
			packer.add(cmds[4]);
			b = packer.finalize ();
		}
		else if(c == Cmd.LISTEN_DIR)
		{
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			// A 16-bit number, then four strings.
			packer.add(UInt16.Parse(cmds[1]));
			packer.add(cmds[2]);
			packer.add(cmds[3]);
			packer.add(cmds[4]);
			packer.add(cmds[5]);
			b = packer.finalize ();
		}
		else if(c == Cmd.ACTION_CHOICE)
		{
			// Three strings with no length-prefixed number.
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(cmds[1]);
			packer.add(cmds[2]);
			packer.add(cmds[3]);
			b = packer.finalize();
		}
		else if(c == Cmd.LOOK_LISTEN)
		{
			// LOOK_LISTEN and LISTEN_KEYWORD pack the same way: a 16-bit number and three strings.
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(UInt16.Parse(cmds[1]));
			packer.add(cmds[2]);
			packer.add(cmds[3]);
			packer.add(cmds[4]);
			b = packer.finalize();
		}
		else if(c == Cmd.LISTEN_KEYWORD)
		{
			packer.reset();
			packer.add(size);
			packer.add(cmd);
			packer.add(UInt16.Parse(cmds[1]));
			packer.add(cmds[2]);
			packer.add(cmds[3]);
			packer.add(cmds[4]);
			b = packer.finalize();

		}
	}

	/// <summary>
	/// Compares the word with each MotorID name in turn; any other word returns HEAD_LR (0).
	/// </summary>
	private byte motorID(string m)
	{
		if(m == MotorID.HEAD_LR.ToString())
		{
			return (byte)MotorID.HEAD_LR;
		}
		else if(m == MotorID.HEAD_UD.ToString())
		{
			return (byte)MotorID.HEAD_UD;
		}
		else if(m == MotorID.RIGHT_ARM.ToString())
		{
			return (byte)MotorID.RIGHT_ARM;
		}
		else if(m == MotorID.LEFT_ARM.ToString())
		{
			return (byte)MotorID.LEFT_ARM;
		}
		else if(m == MotorID.LEFT_LEG.ToString())
		{
			return (byte)MotorID.LEFT_LEG;
		}
		else if(m == MotorID.RIGHT_LEG.ToString())
		{
			return (byte)MotorID.RIGHT_LEG;
		}
		else{
			return (byte)MotorID.HEAD_LR;
		}
	}

	/// <summary>
	/// Unknown words return MOTION (0).
	/// </summary>
	private byte lookType(string t)
	{
		if(t == LookTypes.MOTION.ToString())
		{
			return (byte)LookTypes.MOTION;
		}
		else if(t == LookTypes.FACE.ToString())
		{
			return (byte)LookTypes.FACE;
		}
		else if(t == LookTypes.IDENTIFY.ToString())
		{
			return (byte)LookTypes.IDENTIFY;
		}
		else if(t == LookTypes.TRAIN.ToString())
		{
			return (byte)LookTypes.TRAIN;
		}
		return (byte)LookTypes.MOTION;
	}

	private byte listenType(string t)
	{
		if(t == ListenTypes.ANY.ToString())
		{
			return (byte)ListenTypes.ANY;
		}
		else if(t == ListenTypes.OFF.ToString())
		{
			return (byte)ListenTypes.OFF;
		}
		else if(t == ListenTypes.WORDGROUP.ToString())
		{
			return (byte)ListenTypes.WORDGROUP;
		}
		return (byte)ListenTypes.OFF;
	}

	/// <summary>
	/// Unknown words return FORWARD (0).
	/// </summary>
	private byte walkType(string t)
	{
		if(t == WalkTypes.FORWARD.ToString())
		{
			return (byte)WalkTypes.FORWARD;
		}
		else if(t == WalkTypes.BACKWARD.ToString())
		{
			return (byte)WalkTypes.BACKWARD;
		}
		else if(t == WalkTypes.LEFT.ToString())
		{
			return (byte)WalkTypes.LEFT;
		}
		else if(t == WalkTypes.RIGHT.ToString())
		{
			return (byte)WalkTypes.RIGHT;
		}
		return (byte)WalkTypes.FORWARD;
	}

	private byte listenResultsType(string t)
	{
		if(t == ListenResultsTypes.PLAY_ACTION.ToString())
		{
			return (byte)ListenResultsTypes.PLAY_ACTION;
		}
		else if(t == ListenResultsTypes.GOTO_LABEL.ToString())
		{
			return (byte)ListenResultsTypes.GOTO_LABEL;
		}
		else if(t == ListenResultsTypes.BREAK_LOOP.ToString())
		{
			return (byte)ListenResultsTypes.BREAK_LOOP;
		}

		return (byte)ListenResultsTypes.PLAY_ACTION;
	}

	void writesizeandcmd(UInt32 size_,UInt16 cmd_)
	{
			byte[] s_s = MemoryUtil.bitConvert (size_);
			Array.Copy (s_s, 0, b, 0, s_s.Length);
			byte[] c_c = MemoryUtil.bitConvert (cmd_);
			Array.Copy (c_c, 0, b, 4, c_c.Length);
	}

	/// <summary>
	/// When no record was built this logs and returns 0, and command() relies on that 0 when it
	/// sizes its output.
	/// </summary>
	public UInt32 Size
	{
		get {
			if (b == null) {
				Debug.Log ("WTF2 " + _str);
				return 0;
			}
			return (UInt32)b.Length; }
	}

	/// <summary>
	/// Returns the record array itself, not a copy.
	/// </summary>
	public byte[] Bytes
	{
		get { return b; }
	}

	/// <summary>
	/// Exact, case-sensitive match against the enum member's name.
	/// </summary>
	private bool CP(string s,Cmd c)
	{
		return s == c.ToString();
	}

	/// <summary>
	/// Returns the first matching name; a word that matches none, such as lowercase "label",
	/// returns NONE.
	/// </summary>
	private Cmd cmdFromCommand(string s)
	{
		if(CP(s,Cmd.LABEL)) { return Cmd.LABEL; }
		if(CP(s,Cmd.GOTO)) { return Cmd.GOTO; }
		if(CP(s,Cmd.LOOP)) { return Cmd.LOOP; }
		if(CP(s,Cmd.END_LOOP)) { return Cmd.END_LOOP; }
		if(CP(s,Cmd.BREAK)) { return Cmd.BREAK; }
		if(CP(s,Cmd.MACRO)) { return Cmd.MACRO; }
		if(CP(s,Cmd.GOSUB)) { return Cmd.GOSUB; }
		if(CP(s,Cmd.RETURN)) { return Cmd.RETURN; }			
		if(CP(s,Cmd.ACTION)) { return Cmd.ACTION; }
		if(CP(s,Cmd.TRIGGER)) { return Cmd.TRIGGER; }
		if(CP(s,Cmd.MOVE_MOTOR)) { return Cmd.MOVE_MOTOR; }
		if(CP(s,Cmd.MOVE_HEAD)) { return Cmd.MOVE_HEAD; }
		if(CP(s,Cmd.ELBOW)) { return Cmd.ELBOW; }
		if(CP(s,Cmd.WAV)) { return Cmd.WAV; }
		if(CP(s,Cmd.WAV_RANDOM)) { return Cmd.WAV_RANDOM; }
		if(CP(s,Cmd.DELAY)) { return Cmd.DELAY; }
		if(CP(s,Cmd.WAIT_MOTORS)) { return Cmd.WAIT_MOTORS; }
		if(CP(s,Cmd.WAIT_ONE_MOTOR)) { return Cmd.WAIT_ONE_MOTOR; }
		if(CP(s,Cmd.WAIT_WAV)) { return Cmd.WAIT_WAV; }
		if(CP(s,Cmd.WAIT_WALK)) { return Cmd.WAIT_WALK; }
		if(CP(s,Cmd.WAIT_TURN)) { return Cmd.WAIT_TURN; }
		if(CP(s,Cmd.WAIT_ALL)) { return Cmd.WAIT_ALL; }		
		if(CP(s,Cmd.WAIT_HEAD_MOTORS)) { return Cmd.WAIT_HEAD_MOTORS; }
		if(CP(s,Cmd.WALK)) { return Cmd.WALK; }
		if(CP(s,Cmd.LISTEN_DIR)) { return Cmd.LISTEN_DIR; }
		if(CP(s,Cmd.LISTEN_KEYWORD)) { return Cmd.LISTEN_KEYWORD; }
		if(CP(s,Cmd.ACTION_CHOICE)) { return Cmd.ACTION_CHOICE; }
		if(CP(s,Cmd.LOOK)) { return Cmd.LOOK; }
		if(CP(s,Cmd.WAIT_MOTION)) { return Cmd.WAIT_MOTION; }
		if(CP(s,Cmd.WAIT_FACE)) { return Cmd.WAIT_FACE; }
		if(CP(s,Cmd.WAIT_IDENTIFY)) { return Cmd.WAIT_IDENTIFY; }
		if(CP(s,Cmd.WAIT_TRAIN)) { return Cmd.WAIT_TRAIN; }
		if(CP(s,Cmd.WAIT_ACTION)) { return Cmd.WAIT_ACTION; }
		if(CP(s,Cmd.LOOK_LISTEN)) { return Cmd.LOOK_LISTEN; }
		if(CP(s,Cmd.ACTION_RANDOM)) { return Cmd.ACTION_RANDOM; }
		if(CP(s,Cmd.GOSUB_RANDOM)) { return Cmd.GOSUB_RANDOM; }
		if(CP(s,Cmd.GOSUB_MODE)) { return Cmd.GOSUB_MODE; }
		if(CP(s,Cmd.GOTO_MODE)) { return Cmd.GOTO_MODE; }
		if(CP(s,Cmd.DELETE_FACE)) { return Cmd.DELETE_FACE; }

		return Cmd.NONE;
	}

	private enum ElbowTypes
	{
		DOWN = 0,
		UP = 1,
		GUN = 2
	}

	private enum ListenTypes
	{
		OFF = 0,
		WORDGROUP = 1,
		ANY = 2
	}

	private enum WalkTypes
	{
		FORWARD = 0,
		BACKWARD = 1,
		LEFT = 2,
		RIGHT = 3
	}

	private enum ListenResultsTypes
	{
		PLAY_ACTION = 0,
		GOTO_LABEL = 1,
		BREAK_LOOP = 2
	}
}

/// <summary>
/// The robot's motors. These values are the motor IDs written into the byte stream, so they must
/// not be renumbered. RIGHT_FOREARM only turns the on-screen robot's forearm for ELBOW; motorID
/// never writes it.
/// </summary>
public enum MotorID
{
	LEFT_ARM = 3,
	RIGHT_ARM = 2,
	LEFT_LEG = 5,
	RIGHT_LEG = 4,
	HEAD_LR = 0,
	HEAD_UD = 1,
	RIGHT_FOREARM = 6
}
