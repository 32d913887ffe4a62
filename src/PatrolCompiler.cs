/*
 * Compiles a list of patrol steps into a plain-text robot script of labels, GOTO/GOSUB jumps,
 * audio, action and wait commands, built in the constructor and read back through Text. The script
 * opens with a jump to BEGIN over a block of subroutines: greetings, checkpoint remarks, the
 * nothing-seen, motion and sound reactions and the password check. After BEGIN the steps appear in
 * list order, then the closing END/EXIT block. The label names emitted by the reaction methods
 * must match the names that look and heardSound pass to the wait commands, and bCompressNames
 * keeps both sides in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrolCompiler
{
    private int         checkpoint_count;
    /// <summary>
    /// When true, the constructor puts only the patrolTest script into text and ignores the list
    /// and password steps.
    /// </summary>
    private bool        bTestPatrolCompiler;
    /// <summary>
    /// Step count written into each WALK FORWARD command, one command per WALK entry.
    /// </summary>
    private int         walk_steps  = 6;
    /// <summary>
    /// Step count written into each WALK LEFT or WALK RIGHT command.
    /// </summary>
    private int         turn_steps  = 12;

    private string      text = string.Empty;
    private string      password_t = string.Empty;
    /// <summary>
    /// Chooses short (SN, SM, HS) or long label names; each method that defines or references these
    /// labels checks this same flag, so definitions and jumps agree.
    /// </summary>
    private bool        bCompressNames = true;

    /// <summary>
    /// Builds the whole script at once: the preamble, then one fragment per list entry, then the
    /// ending. The password is stored first because patrolstart already emits the keyword listen
    /// command. An empty list gives a script with only the preamble and the ending.
    /// </summary>
    public PatrolCompiler(string password_, List<PatrolDataClass> list)
    {
        password_t = password_;

        if(bTestPatrolCompiler == true)
        {
            text = patrolTest();
            Debug.Log(text);
            return;
        }

        text = patrolstart();
        for(int i = 0; i < list.Count; i++)
        {
            // Entries whose Patrol value is none of these five add nothing to the script.
            if(list[i].Patrol == Patrol.PAUSE)          text += pause();
            else if(list[i].Patrol == Patrol.WALK)      text += walk();
            else if(list[i].Patrol == Patrol.TURN_LEFT) text += left();
            else if(list[i].Patrol == Patrol.TURN_RIGHT)text += right();
            else if(list[i].Patrol == Patrol.ACTION)    text += patrol_action(list[i].CustomActionItem);
        }
        text += patrolend();

        Debug.Log(text);
    }

    public string Text
    {
        get { return text; }
    }

    private string stringNumber(string strLabel) 
    {
        // Appends the current checkpoint_count to the label, e.g. "CP" with a count of 3 gives
        // "CP3".
        return strLabel + checkpoint_count.ToString();
    }

    private string patrolstart()
    {
        // The opening jump skips the subroutine bodies emitted just after it, so they run only
        // when called through GOSUB or GOTO.
        string str = "GOTO BEGIN\n";
        str += patrolStartGosubs();
        str += checkpointGosubs();
        str += seenothingGosubs();
        str += seenothing();
        str += sawMotion();
        str += heardSound();
        str += password();

        str += "LABEL BEGIN\n";
        // GOSUB_RANDOM takes a label prefix and a range; the matching labels are the prefix plus a
        // two-digit index, here START_01 to START_03 from patrolStartGosubs.
        str += "GOSUB_RANDOM START_ 1 3\n";
        str += "WAIT_ACTION\n";
        str += "WAIT_WAV\n\n";
        return str;
    }

    private string patrolStartGosubs()
    {
        // Three greeting subroutines for the random call at BEGIN; the second and third are
        // identical, so they are picked twice as often as the first.
        string str = "LABEL START_01\n";
        str += "WAV SWS_TM_security_35\n";
        str += "ACTION Affirmative\n";
        str += "RETURN\n\n";

        str += "LABEL START_02\n";
        str += "WAV_RANDOM SWS_SM_patrol_start_ 1 5\n";
        str += "ACTION_RANDOM Talking_ 1 7\n";
        str += "RETURN\n\n";

        str += "LABEL START_03\n";
        str += "WAV_RANDOM SWS_SM_patrol_start_ 1 5\n";
        str += "ACTION_RANDOM Talking_ 1 7\n";
        str += "RETURN\n\n";

        return str;
    }

    /// <summary>
    /// Plays the item's audio key and action key together, then waits for the audio and the motors
    /// before the next step.
    /// </summary>
    private string patrol_action(ActionService.CustomActionItem cai)
    { 
        string str = string.Empty;
        str += "WAV " + cai.audio_key + "\n";
        str += "ACTION " + cai.action.key + "\n";
        str += "WAIT_WAV\n\n";
        str += "WAIT_MOTORS\n";

        return str;
    }


    private string pause()
    {
        // A PAUSE step is a random checkpoint remark followed by a timed look-and-listen that
        // branches to a reaction subroutine.
        string str  = checkpoint();
        str         += look();
        return str;
    }

    private string walk()
    {
        // With walk_steps at 6 this emits "WALK FORWARD 6", then waits for the walk to finish.
        string str = "WALK FORWARD " + walk_steps.ToString() + "\n";
        str += "WAIT_WALK\n\n";
        return str;
    }

    private string left()
    {
        // With turn_steps at 12 this emits "WALK LEFT 12".
        string str = "WALK LEFT " + turn_steps.ToString() + "\n";
        str += "WAIT_WALK\n\n";
        return str;
    }

    private string right()
    {
        // With turn_steps at 12 this emits "WALK RIGHT 12".
        string str = "WALK RIGHT " + turn_steps.ToString() + "\n";
        str += "WAIT_WALK\n\n";
        return str;
    }

    /// <summary>
    /// Entry point called when nothing was seen; it plays one of SN_01 to SN_04 and returns. Its
    /// label follows bCompressNames so the LOOK_LISTEN and WAIT_MOTION references find it.
    /// </summary>
    private string seenothing()
    {
        string str = string.Empty;
        if(bCompressNames == true)
            str = "LABEL SN\n";
        else
            str = "LABEL SEENOTHING\n";
        str += "GOSUB_RANDOM SN_ 1 4\n";
        str += "WAIT_ACTION\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n";
        return str;
    }


    private string seenothingGosubs()
    {
        // Four nothing-seen remarks, indexed 01 to 04 to match GOSUB_RANDOM SN_ 1 4.
        string str = "LABEL SN_01\n";
        str += "WAV_RANDOM SWS_TM_security_ 20 21\n";
        str += "ACTION Affirmative\n";
        str += "RETURN\n\n";

        str += "LABEL SN_02\n";
        str += "WAV_RANDOM SWS_TM_security_ 22 23\n";
        str += "ACTION Scout_Ahead\n";
        str += "RETURN\n\n";

        str += "LABEL SN_03\n";
        str += "WAV SWS_TM_security_24\n";
        str += "ACTION Follow_Me\n";
        str += "RETURN\n\n";

        str += "LABEL SN_04\n";
        str += "WAV_RANDOM SWS_TM_general_ 21 22\n";
        str += "ACTION_RANDOM Talking_ 1 7\n";
        str += "RETURN\n\n";

        return str;
    }

    private string wordgroup()
    {
        // An empty password falls back to a fixed default keyword, so LISTEN_KEYWORD always gets
        // an argument.
        if(password_t == string.Empty) return "Password1";
        else return password_t;
    }

    /// <summary>
    /// Emits the two result subroutines ahead of the PASSWORD routine, which tilts the head,
    /// prompts and listens for up to 5000 with the keyword, branching to PASSWORD_RIGHT or
    /// PASSWORD_WRONG.
    /// </summary>
    private string password()
    {
        string str = string.Empty;
        str += password_right();
        str += password_wrong();
        str += "LABEL PASSWORD\n";
        str += "MOVE_MOTOR HEAD_UD 50 300\n";
        str += "DELAY 300\n";
        str += "WAV SWS_SM_passcode_01\n";
        str += "ACTION_RANDOM Talking_ 1 7\n";
        str += "WAIT_ACTION\n";
        str += "WAIT_WAV\n";
        str += "LISTEN_KEYWORD 5000 " + wordgroup() + " PASSWORD_RIGHT PASSWORD_WRONG\n";
        str += "RETURN\n";

        return str;
    }

    private string password_wrong()
    {
        string str = string.Empty;
        str += "LABEL PASSWORD_WRONG\n";
        str += "WAV_RANDOM SWS_SM_scan_failed_ 1 2\n";
        str += "WAIT_WAV\n";
        str += "WAV SWS_TM_security_19\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n";

        return str;
    }

    private string password_right()
    {
        string str = string.Empty;
        str += "LABEL PASSWORD_RIGHT\n";
        str += "WAV_RANDOM SWS_SM_code_passed_ 1 5\n";
        str += "WAIT_WAV\n";
        str += "DELAY 1000\n";
        str += "WAV SWS_TM_security_20\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n";

        return str;
    }

    /// <summary>
    /// Face check reached only by GOTO LOOKFACE from the motion block. It sweeps the head, then
    /// WAIT_IDENTIFY branches to SAWFACE or CHECK_PW. SAWFACE ends with GOTO SKIP_PW instead of
    /// RETURN, so both paths meet again at SKIP_PW in sawMotion.
    /// </summary>
    private string lookForFace()
    {
        string str = string.Empty;
        str += "LABEL LOOKFACE\n";
        str += "MOVE_MOTOR HEAD_LR 50 300\n";
        str += "MOVE_MOTOR HEAD_UD 0 300\n";
        str += "DELAY 300\n";
        str += "MOVE_MOTOR HEAD_UD 100 300\n";
        str += "DELAY 300\n";
        str += "WAV SWS_SM_faceidentify_a\n";
        str += "WAIT_WAV\n\n";
        str += "GOTO_MODE\n";
        str += "WAIT_IDENTIFY 7000 SAWFACE CHECK_PW\n";
        str += "LABEL SAWFACE\n";
        str += "MOVE_MOTOR HEAD_UD 50 300\n";
        str += "WAV_RANDOM SWS_SM_code_passed_ 1 5\n";
        str += "WAIT_WAV\n\n";
        str += "GOTO SKIP_PW\n";
        return str;
    }


    /// <summary>
    /// Builds the motion reaction: two alert subroutines (SMG_01, SMG_02), the inline face check,
    /// then the SM/SAWMOTION entry. The entry plays a random alert, jumps to LOOKFACE, and falls
    /// through CHECK_PW, which runs the password routine, into SKIP_PW before returning. A
    /// recognised face skips the password.
    /// </summary>
    private string sawMotion()
    {
        string str = "LABEL SMG_01\n";
        str += "WAV_RANDOM SWS_SM_lookalert 1 5\n";
        str += "ACTION What_Was_That\n";
        str += "RETURN\n\n";

        str += "LABEL SMG_02\n";
        str += "WAV_RANDOM SWS_SM_lookalert 1 5\n";
        str += "ACTION Suspicious\n";
        str += "RETURN\n\n";

        str += lookForFace();

        if(bCompressNames == true)
            str += "LABEL SM\n";
        else
            str += "LABEL SAWMOTION\n";
        str += "GOSUB_RANDOM SMG_ 1 2\n";
        str += "WAIT_ACTION\n";
        str += "WAIT_WAV\n\n";
        // GOTO rather than GOSUB, because the face-check block has no RETURN of its own.
        str += "GOTO LOOKFACE\n";
        str += "LABEL CHECK_PW\n";
        str += "GOSUB_MODE\n";
        str += "GOSUB PASSWORD\n";
        str += "LABEL SKIP_PW\n";
        str += "GOSUB_MODE\n";
        str += "RETURN\n\n";

        return str;
    }

    /// <summary>
    /// Builds the sound reaction: three direction subroutines, then the HS/HEARDSOUND entry. The
    /// entry turns toward the sound and then waits for motion, branching to the motion or
    /// nothing-seen entry.
    /// </summary>
    private string heardSound()
    {
        string str  = heardSoundLeft();
        str         += heardSoundCenter();
        str         += heardSoundRight();

        if(bCompressNames == true)
            str += "LABEL HS\n";
        else
            str += "LABEL HEARDSOUND\n";
        str += "WAV_RANDOM SWS_SM_listenalert 1 5\n";
        str += "WAIT_WAV\n";
        // Four branch labels, in the same left, center, right, nothing order as ptListenDir; the
        // fourth outcome reuses HSG_02, so no direction found is handled like a sound straight
        // ahead.
        str += "LISTEN_DIR 5000 HSG_01 HSG_02 HSG_03 HSG_02\n";
        str += "WAIT_WAV\n";
        str += "WAIT_ACTION\n";
        str += "WAIT_MOTORS\n";

        if(bCompressNames == true)
            str += "WAIT_MOTION 6000 SM SN\n";
        else
            str += "WAIT_MOTION 6000 SAWMOTION SEENOTHING\n";

        str += "RETURN\n\n";
        return str;
    }

    private string heardSoundLeft()
    {
        string str = "LABEL HSG_01\n";
        str += "ACTION Search_Left\n";
        str += "RETURN\n\n";

        return str;
    }

    private string heardSoundCenter()
    {
        string str = "LABEL HSG_02\n";
        str += "ACTION Scout_Ahead\n";
        str += "RETURN\n\n";
        return str;
    }

    private string heardSoundRight()
    {
        string str = "LABEL HSG_03\n";
        str += "ACTION Search_Right\n";
        str += "RETURN\n\n";
        return str;
    }

    /// <summary>
    /// Waits for the motors to settle, then branches within 6000 to the motion, sound or
    /// nothing-seen entry, in the same order as ptLookListen.
    /// </summary>
    private string look()
    {
        string str = string.Empty;
        str += "WAIT_MOTORS\n";

        if(bCompressNames == true)
            str += "LOOK_LISTEN 6000 SM HS SN\n";
        else
            str += "LOOK_LISTEN 6000 SAWMOTION HEARDSOUND SEENOTHING\n";

        return str;
    }

    private string checkpoint()
    {
        // Picks one of CP_01 to CP_03 from checkpointGosubs and waits for both the action and the
        // audio.
        string str = "GOSUB_RANDOM CP_ 1 3\n";
        str +=  "WAIT_ACTION\n";
        str +=  "WAIT_WAV\n\n";
        return str;
    }

    private string checkpointGosubs()
    {
        string str = "LABEL CP_01\n";
        str += "WAV SWS_TM_general_24\n";
        str += "ACTION_RANDOM Talking_ 1 7\n";
        str += "RETURN\n\n";

        str += "LABEL CP_02\n";
        str += "WAV SWS_TM_scout_13\n";
        str += "ACTION Stand_Back\n";
        str += "RETURN\n\n";

        str += "LABEL CP_03\n";
        str += "WAV SWS_TM_scout_21\n";
        str += "ACTION Survey_the_Skies\n";
        str += "RETURN\n\n";

        return str;
    }

    private string patrolend()
    {
        // Reached by falling through after the last step; the sign-off waits on action and audio
        // before the EXIT label.
        string str = "LABEL END\n";
        str += "WAV SWS_TM_security_34\n";
        str += "ACTION Checking_In\n";
        str += "WAIT_ACTION\n";
        str += "WAIT_WAV\n";
        str += "LABEL EXIT\n";
        return str;
    }

    /// <summary>
    /// Script used when bTestPatrolCompiler is set; it holds only the identify test.
    /// </summary>
    private string patrolTest()
    {
        string str = string.Empty;

        str += ptWaitIdentify();
        return str;
    }

    /// <summary>
    /// Plays the same clip twice, each time waiting for the audio.
    /// </summary>
    private string ptWaitWave()
    {
        string str = string.Empty;

        str += "WAV SWS_TM_security_19\n";
        str += "WAIT_WAV\n\n";
        str += "WAV SWS_TM_security_19\n";
        str += "WAIT_WAV\n\n";

        return str;
    }

    /// <summary>
    /// One GOSUB and RETURN, then GOTO END past the subroutine body.
    /// </summary>
    private string ptGosub()
    {
        string str = string.Empty;

        str += "GOSUB G_LABEL\n";
        str += "WAV SWS_TM_security_19\n";
        str += "WAIT_WAV\n\n";
        str += "GOTO END\n\n";
        str += "LABEL G_LABEL\n";
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n";
        str += "LABEL END\n";

        return str;
    }

    /// <summary>
    /// Nested call: A_LABEL calls B_LABEL, which returns at once. The GOTO START after B_LABEL's
    /// RETURN is never reached.
    /// </summary>
    private string ptGosub2()
    {
        string str = string.Empty;

        str += "LABEL START\n";
        str += "GOSUB A_LABEL\n";
        str += "GOTO END\n\n";
        str += "LABEL A_LABEL\n";
        str += "GOSUB B_LABEL\n";
        str += "WAV SWS_TM_security_35\n";
        str += "RETURN\n";
        str += "LABEL B_LABEL\n";
        str += "RETURN\n";
        str += "GOTO START\n";
        str += "LABEL END\n";

        return str;
    }

    /// <summary>
    /// Four walks, each followed by a clip that is waited on.
    /// </summary>
    private string ptWalkWait()
    {
        string str = string.Empty;

        str += "LABEL START\n";
        str += walk();
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += walk();
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += walk();
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += walk();
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += "LABEL END\n";

        return str;
    }

    /// <summary>
    /// After a clip, WAIT_MOTION branches to SAWMOTION or SEENOTHING, with GOTO END skipping both
    /// bodies.
    /// </summary>
    private string ptWaitMotion()
    {
        string str = string.Empty;

        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += "WAIT_MOTION 6000 SAWMOTION SEENOTHING\n";
        str += "GOTO END\n";
        str += "LABEL SAWMOTION\n";
        str += "WAV SWS_SM_passcode_01\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL SEENOTHING\n";
        str += "WAV SWS_TM_security_19\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL END\n\n";

        return str;
    }


    /// <summary>
    /// Jumps past the two result subroutines to LOOKFACE, then WAIT_FACE branches to SAWFACE or
    /// NOFACE within 10000.
    /// </summary>
    private string ptFaceDetect()
    {
        string str = string.Empty;

        str += "GOTO LOOKFACE\n";
        str += "LABEL SAWFACE\n";
        str += "WAV SWS_SM_passcode_01\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL NOFACE\n";
        str += "WAV SWS_TM_security_19\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL LOOKFACE\n";
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += "WAIT_FACE 10000 SAWFACE NOFACE\n";
        str += "LABEL END\n\n";

        return str;
    }

    /// <summary>
    /// LOOK_LISTEN with three outcome labels: motion, sound, nothing.
    /// </summary>
    private string ptLookListen()
    {
        string str = string.Empty;

        str += "GOTO LL\n";
        str += "LABEL SAWMOTION\n";
        str += "WAV SWS_SM_lookalert01\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL HEARDSOUND\n";
        str += "WAV SWS_SM_listenalert04\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL NOTHING\n";
        str += "WAV SWS_SM_alert_allclear_02\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL LL\n";
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += "LOOK_LISTEN 20000 SAWMOTION HEARDSOUND NOTHING\n";
        str += "LABEL END\n\n";

        return str;
    }

    /// <summary>
    /// LISTEN_DIR with four outcome labels: left, center, right, nothing.
    /// </summary>
    private string ptListenDir()
    {
        string str = string.Empty;

        str += "GOTO LDIR\n";
        str += "LABEL LEFT\n";
        str += "WAV SWS_SM_scan_move_left\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL CENTER\n";
        str += "WAV SWS_SM_scan_move_forward\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL RIGHT\n";
        str += "WAV SWS_SM_scan_move_right\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL NOTHING\n";
        str += "WAV SWS_TM_security_24\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL LDIR\n";
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += "LISTEN_DIR 20000 LEFT CENTER RIGHT NOTHING\n";
        str += "LABEL END\n\n";

        return str;

    }

    /// <summary>
    /// Raises the head, centers it, plays a clip, then WAIT_TRAIN for up to 10000 on the given slot
    /// number.
    /// </summary>
    private string ptWaitTrain(int iSlot)
    {
        string str = string.Empty;

        str += "MOVE_MOTOR HEAD_UD 100 300\n";
        str += "MOVE_MOTOR HEAD_LR 50 300\n";
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += "WAIT_TRAIN 10000 " + iSlot.ToString() + "\n";
        str += "WAIT_WAV\n";

        return str;
    }

    /// <summary>
    /// Same layout as ptFaceDetect, but the head is positioned first and WAIT_IDENTIFY replaces
    /// WAIT_FACE.
    /// </summary>
    private string ptWaitIdentify()
    {
        string str = string.Empty;

        str += "GOTO LOOKFACE\n";
        str += "LABEL SAWFACE\n";
        str += "WAV SWS_SM_passcode_01\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL NOFACE\n";
        str += "WAV SWS_TM_security_19\n";
        str += "WAIT_WAV\n";
        str += "RETURN\n\n";
        str += "LABEL LOOKFACE\n";
        str += "MOVE_MOTOR HEAD_UD 100 300\n";
        str += "MOVE_MOTOR HEAD_LR 50 300\n";
        str += "WAV SWS_TM_security_35\n";
        str += "WAIT_WAV\n";
        str += "WAIT_IDENTIFY 10000 SAWFACE NOFACE\n";
        str += "LABEL END\n\n";

        return str;
    }

    /// <summary>
    /// Writes DELETE_FACE with the given slot number after a short delay.
    /// </summary>
    private string ptDeleteFace(int iSlot)
    {
        string str = string.Empty;

        str += "LABEL BEGIN\n";
        str += "WAIT_WAV\n";
        str += "DELAY 100\n";
        str += "DELETE_FACE " + iSlot.ToString() + "\n";
        str += "WAIT_WAV\n";


        return str;
    }

    /// <summary>
    /// Raises the head fully and holds it for 2000.
    /// </summary>
    private string ptLookUp()
    {
        string str = string.Empty;

        str += "LABEL LOOKUP\n";
        str += "MOVE_MOTOR HEAD_UD 100 300\n";
        str += "DELAY 2000\n";
        str += "WAIT_WAV\n\n";

        return str;
    }

    /// <summary>
    /// Endless loop through GOTO BEGIN, stepping the head through 100, 50, 0 and 50, with 2000
    /// between moves.
    /// </summary>
    private string ptLookUpMiddleDown()
    {
        string str = string.Empty;

        str += "LABEL BEGIN\n";
        str += "MOVE_MOTOR HEAD_UD 100 300\n";
        str += "DELAY 2000\n";
        str += "MOVE_MOTOR HEAD_UD 50 300\n";
        str += "DELAY 2000\n";
        str += "MOVE_MOTOR HEAD_UD 0 300\n";
        str += "DELAY 2000\n";
        str += "MOVE_MOTOR HEAD_UD 50 300\n";
        str += "DELAY 2000\n";
        str += "GOTO BEGIN\n";

        return str;
    }
}
