using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RobotStandIn;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The rules the robot control jobs rest on: the script and patrol compilers, the command byte
    // layouts, and the profile parts that keep custom actions and patrols.
    public class ControlRuleTests : ControlStage
    {
        /// <summary>
        /// Convert.ToHexString gives uppercase digits with no separators, so every expected string
        /// is written that way.
        /// </summary>
        static string Hex(byte[] b) { return Convert.ToHexString(b); }

        /// <summary>
        /// Each record is a four-byte little-endian total length, a two-byte code, then the
        /// arguments. In "WAV hello" the string is a length byte of 06 (five letters plus the
        /// null), the text, then 00, which gives 4+2+1+5+1 = 13 = 0x0D. Numbers are little-endian:
        /// 500 is F401 and 10000 is 1027. Both DELAY lines give the same record, so the motor name
        /// and the zero add nothing.
        /// </summary>
        [Theory]
        [InlineData("WAV hello", "0D000000" + "1004" + "0668656C6C6F00")]
        [InlineData("ELBOW GUN", "07000000" + "E807" + "02")]
        [InlineData("MOVE_MOTOR LEFT_LEG 30 500", "0A000000" + "FC03" + "05" + "1E" + "F401")]
        [InlineData("WALK RIGHT 12", "08000000" + "2404" + "03" + "0C")]
        [InlineData("WAIT_TRAIN 10000 2", "09000000" + "E707" + "1027" + "02")]
        [InlineData("DELAY HEAD_LR 0 250", "08000000" + "1A04" + "FA00")]
        [InlineData("DELAY 250", "08000000" + "1A04" + "FA00")]
        [InlineData("WAV_RANDOM SWS_ 1 5", "0E000000" + "1104" + "055357535F00" + "01" + "05")]
        [InlineData("LOOK FACE 3000 SM SN", "11000000" + "DA07" + "01" + "B80B" + "03534D00" + "03534E00")]
        [InlineData("LISTEN_KEYWORD 5000 Pw R W", "12000000" + "3004" + "8813" + "03507700" + "025200" + "025700")]
        [InlineData("GOSUB_MODE", "06000000" + "1404")]
        public void ScriptLineCompilesToItsRecord(string line, string hex)
        {
            // command() returns the whole compiled script as one byte array, so a single line
            // yields a single record.
            Assert.Equal(hex, Hex(new ActionCompiler(line).command()));
        }

        [Fact]
        public void CompilerLeavesOutShortLinesAndWordsItDoesNotKnow()
        {
            // "JUMP HIGH" is an unknown word, and the empty line and "ok" are too short, so only
            // two lines survive.
            byte[] b = new ActionCompiler("LABEL BEGIN\nJUMP HIGH\n\nok\nWAIT_WAV\n").command();

            // "LABEL BEGIN" makes 4+2+1+5+1 = 13 bytes and "WAIT_WAV" only its 6-byte header.
            Assert.Equal(13 + 6, b.Length);
            Assert.Equal(new[] { "LABEL BEGIN", "WAIT_WAV" }, Decode.ScriptLines(b));
        }

        /// <summary>
        /// An empty password falls back to "Password1" in the listen line.
        /// </summary>
        [Theory]
        [InlineData("Password4", "Password4")]
        [InlineData("", "Password1")]
        public void PatrolScriptCompilesLineForLineWithItsStepsAfterBegin(string password, string word)
        {
            ActionService.CustomActionItem wave = new ActionService.CustomActionItem();
            wave.audio_key = "SWS_TM_security_24";
            wave.action = new ActionService.ActionItem("Scout_Ahead");
            List<PatrolDataClass> steps = new List<PatrolDataClass> {
                new PatrolDataClass(Patrol.PAUSE, password), new PatrolDataClass(Patrol.WALK),
                new PatrolDataClass(Patrol.TURN_LEFT), new PatrolDataClass(Patrol.TURN_RIGHT),
                new PatrolDataClass(Patrol.ACTION, wave) };

            string text = new PatrolCompiler(password, steps).Text;
            // Keeps lines of three or more characters, matching what the compiler keeps, so the
            // two lists can be compared one to one.
            List<string> lines = text.Split('\n').Where(l => l.Length > 2).ToList();

            // Every line is one the robot's compiler knows, and each becomes one record.
            Assert.Equal(lines, Decode.ScriptLines(new ActionCompiler(text).command()));
            Assert.Equal("GOTO BEGIN", lines[0]);
            Assert.Equal("LABEL EXIT", lines[lines.Count - 1]);
            Assert.Contains("LISTEN_KEYWORD 5000 " + word + " PASSWORD_RIGHT PASSWORD_WRONG", lines);
            // Only the route between LABEL BEGIN and LABEL END is checked. The PAUSE step becomes
            // a LOOK_LISTEN, WALK becomes WALK FORWARD 6, each turn becomes a sideways WALK of 12,
            // and the ACTION step plays its audio before its motion.
            List<string> route = lines.SkipWhile(l => l != "LABEL BEGIN").TakeWhile(l => l != "LABEL END")
                .Where(l => l.StartsWith("WALK ") || l.StartsWith("LOOK_LISTEN") || l.StartsWith("ACTION ") || l.StartsWith("WAV ")).ToList();
            Assert.Equal(new[] { "LOOK_LISTEN 6000 SM HS SN", "WALK FORWARD 6", "WALK LEFT 12", "WALK RIGHT 12",
                                 "WAV SWS_TM_security_24", "ACTION Scout_Ahead" }, route);
            // Each random subroutine call has its numbered labels, and every jump has its label.
            foreach (Match m in Regex.Matches(text, @"GOSUB_RANDOM (\w+) (\d+) (\d+)"))
                for (int i = int.Parse(m.Groups[2].Value); i <= int.Parse(m.Groups[3].Value); i++)
                    Assert.Contains("LABEL " + m.Groups[1].Value + i.ToString("00"), lines);
            // The pattern needs a space right after GOTO or GOSUB and a line end after one word.
            // GOSUB_RANDOM and GOSUB_MODE lines are therefore left to the loop above.
            foreach (Match m in Regex.Matches(text, @"(?:GOTO|GOSUB) (\w+)\n"))
                Assert.Contains("LABEL " + m.Groups[1].Value, lines);
        }

        [Fact]
        public void CommandPayloadsAreLaidOutAsTheRobotReadsThem()
        {
            // The command service must exist before the robot connects, so its calls have a link
            // to go out on.
            Make<RobotDeviceCommand>();
            ConnectRobot();
            ActionService.CustomActionItem item = new ActionService.CustomActionItem();
            item.action = new ActionService.ActionItem("Scout_Ahead");
            item.audio_key = "SWS_TM_scout_13";

            RobotDeviceCommand.Speak("hi");
            RobotDeviceCommand.PlayAction("wave");
            RobotDeviceCommand.PlayCustomAction(item);
            RobotDeviceCommand.Walk(RobotDeviceCommand.WalkingDirection.BACKWARD, 4);
            RobotDeviceCommand.Gaze(10, 90, 750);
            RobotDeviceCommand.Training(true, RobotDeviceCommand.KeywordLanguage.JP, 7, 3);
            RobotDeviceCommand.Training(false, RobotDeviceCommand.KeywordLanguage.UK, 10, 5);
            RobotDeviceCommand.StopPatrol();
            RobotDeviceCommand.Stream(true);
            // Waits for 88, the last command sent, before reading the list. Received is compared
            // in the order the calls were made.
            WaitFor(88);

            // Each entry reads as the decimal command number, a space, and the payload in hex.
            string[] sent = Robot.Received.Select(c => c.Command + " " + Hex(c.Payload)).ToArray();
            // In the gaze payload, 10 and 90 are single bytes (0A, 5A) and 750 is EE02. The
            // training payloads end with the language as two ASCII letters, "JP" and "UK".
            Assert.Equal(new[] {
                "1040 02686900",
                "3003 0577617665" + "00",
                "3001 0B" + Hex(System.Text.Encoding.ASCII.GetBytes("Scout_Ahead")) + "00" + "0F" + Hex(System.Text.Encoding.ASCII.GetBytes("SWS_TM_scout_13")) + "00",
                "1060 0104",
                "3000 0A5AEE02",
                "3005 010703004A50",
                "3005 000A0500554B",
                "3004 01",
                "88 01" }, sent);
        }

        [Fact]
        public void CustomActionsKeepTheirFieldsThroughTheProfileText()
        {
            Make<ActionService>();
            ProfileCustomAction saved = new ProfileCustomAction();
            ActionService.CustomActionItem a = new ActionService.CustomActionItem();
            a.id = "3"; a.name = "GUARD"; a.cat = ActionService.AudioCategory.SCOUT; a.audio_key = "SWS_TM_scout_21";
            a.action = ActionService.Find("Survey_the_Skies");
            saved.List.Add(a);
            // Round trips through text so the second profile reads parsed JSON, not the nodes it
            // was built from.
            JSONNode text = JSON.Parse(saved.json.ToString());
            // Index 1 is past the end of the one-entry array, so the node is added; the count of 2
            // below confirms it.
            text[1] = JSON.Parse("{\"id\":\"4\",\"name\":\"ODD\",\"cat\":\"NOPE\",\"action\":\"No_Such_Motion\",\"audio_key\":\"x\"}");

            ProfileCustomAction loaded = new ProfileCustomAction();
            loaded.json = text;

            Assert.Equal(2, loaded.List.Count);
            ActionService.CustomActionItem back = loaded.List[0];
            Assert.Equal(new[] { "3", "GUARD", "SWS_TM_scout_21" }, new[] { back.id, back.name, back.audio_key });
            Assert.Equal(ActionService.AudioCategory.SCOUT, back.cat);
            // Assert.Same shows the loaded action is the catalogue's own entry, looked up by key.
            Assert.Same(ActionService.Find("Survey_the_Skies"), back.action);
            // An unknown category reads as ACTION, an unknown motion as the catalogue's first.
            Assert.Equal(ActionService.AudioCategory.ACTION, loaded.List[1].cat);
            Assert.Equal("Affirmative", loaded.List[1].action.key);
        }

        [Fact]
        public void PatrolSlotsKeepTheirPlacesThroughTheProfileText()
        {
            ProfilePatrol saved = new ProfilePatrol();
            saved.slot(2, JSON.Parse("{\"path\":[{\"patrol\":\"WALK\"}]}"));
            string text = saved.json.ToString();

            ProfilePatrol loaded = new ProfilePatrol();
            // Slot 0 is filled first so the test can show that assigning json replaces every slot
            // rather than merging.
            loaded.slot(0, JSON.Parse("{\"path\":[]}"));
            loaded.json = JSON.Parse(text);

            // Only slot 2, the one saved, is present after loading.
            Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(loaded.hasslot).ToArray());
            Assert.Equal("WALK", (string)loaded.getslot(2)["path"][0]["patrol"]);
        }

        [Fact]
        public void NewCustomActionTakesTheSmallestFreeNumber()
        {
            Make<ActionService>();
            // Ids 1, 2 and 4 are taken, so 3 is the smallest free number.
            LocalProfile(ProfileWithActions(new[] { "1", "A", "ACTION", "Affirmative", "SWS_TM_action_01" },
                                            new[] { "2", "B", "SCOUT", "Follow_Me", "SWS_TM_scout_13" },
                                            new[] { "4", "C", "GENERAL", "Talking_1", "SWS_TM_general_21" }));
            ReloadProfile();

            Assert.Equal("3", ActionService.Next());
            // After id 3 is saved, ids 1 to 4 are used and Save returns 5, the next free one.
            Assert.Equal("5", ActionService.Save("3", "D", ActionService.Find("Talking_2"), "SWS_TM_general_22", ActionService.AudioCategory.GENERAL));
            Assert.True(ActionService.DeleteCustomAction("1"));
            // Deleting id 1 makes it the smallest free number again.
            Assert.Equal("1", ActionService.Next());
        }

        [Fact]
        public void PatrolStepsComeBackFromTheirJson()
        {
            Make<ActionService>();
            PatrolData data = Make<PatrolData>();
            // Lets the new components run their first frame before the test fills the list.
            FrameLoop.Step();
            ActionService.CustomActionItem wave = new ActionService.CustomActionItem();
            wave.id = "7"; wave.audio_key = "SWS_TM_general_24"; wave.action = ActionService.Find("Talking_3");
            data.PatrolDataList.AddRange(new[] {
                new PatrolDataClass(Patrol.PAUSE, "Password6"), new PatrolDataClass(Patrol.WALK),
                new PatrolDataClass(Patrol.ACTION, wave), new PatrolDataClass(Patrol.TURN_LEFT), new PatrolDataClass(Patrol.TURN_RIGHT) });
            JSONNode json = JSON.Parse(data.GenerateJSON().ToString());

            PatrolData loaded = Make<PatrolData>();
            FrameLoop.Step();
            loaded.BuildFromJSON(json);

            // Steps come back in their saved order, and the PAUSE step's password is read back as
            // the patrol's Password.
            Assert.Equal(new[] { Patrol.PAUSE, Patrol.WALK, Patrol.ACTION, Patrol.TURN_LEFT, Patrol.TURN_RIGHT }, loaded.PatrolDataList.Select(p => p.Patrol));
            Assert.Equal("Password6", loaded.Password);
            ActionService.CustomActionItem back = loaded.PatrolDataList[2].CustomActionItem;
            Assert.Equal(new[] { "7", "SWS_TM_general_24", "Talking_3" }, new[] { back.id, back.audio_key, back.action.key });
        }

        // Routes drawn from a start tile, as (row, col) taps; the steps the patrol takes.
        [Theory]
        [InlineData("4,2 3,2 2,2 2,3", "PAUSE WALK WALK TURN_RIGHT WALK")]
        [InlineData("0,2 1,2 2,2 2,3", "PAUSE WALK WALK TURN_LEFT WALK")]
        [InlineData("2,0 2,1 1,1", "PAUSE WALK TURN_LEFT WALK")]
        [InlineData("2,2", "PAUSE")]
        [InlineData("4,2 3,2 2,2 1,2 3,2 2,2", "PAUSE WALK PAUSE WALK PAUSE WALK WALK")]
        [InlineData("4,2 3,2 2,2 1,2 3,2 2,2 2,2", "PAUSE WALK PAUSE WALK WALK WALK")]
        public void RouteOnTheGridBecomesPatrolSteps(string taps, string steps)
        {
            // The picker needs the action catalogue, so ActionService is made before the grid.
            Make<ActionService>();
            PatrolScreen screen = PatrolGrid(new GameObject("patrol"), Asleep("action panel"));
            FrameLoop.Step();

            foreach (string tap in taps.Split(' '))
                screen.Cell(int.Parse(tap.Split(',')[0]), int.Parse(tap.Split(',')[1])).tapped();
            // GenerateData turns the tapped cells into PatrolDataList.
            screen.Data.GenerateData();

            // From row 4 moving up, stepping to column 3 is a right turn, while moving down from
            // row 0 the same step is a left turn. In the fifth case, tapping 3,2 and 2,2 again
            // adds a pause at each. In the sixth, a further tap on 2,2 leaves it a plain walk.
            Assert.Equal(steps, string.Join(" ", screen.Data.PatrolDataList.Select(p => p.Patrol)));
            // New pauses take "Password1", the first of the ten passwords that PatrolGrid wires
            // in.
            Assert.All(screen.Data.PatrolDataList.Where(p => p.Patrol == Patrol.PAUSE), p => Assert.Equal("Password1", p.Password));
        }
    }
}
