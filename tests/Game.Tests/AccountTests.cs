/*
 * Runs the sign-in, create-account, settings sign-out, profile sync and firmware download flows
 * against a local cloud server. The constructor starts that server, registers one account and
 * points CloudService's settings at it before making the services, and Dispose stops it and
 * deletes its firmware folder. Each test builds a graph of AIConnectivityState objects with State,
 * Ui and Go and hands it to a controller. It drives the controller with Type and Press, steps
 * FrameLoop until a state or flag is reached, and then checks Next, stored profiles and the
 * server's RequestLog. The shared remain state is the false branch of every transition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CloudStandIn;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalleRia;

namespace Game.Tests
{
    // The account jobs against the cloud stand-in: each test starts the cloud on a free port, points the
    // app's settings at it and builds the services and AI states its job passes through.
    public class AccountTests : Stage
    {
        /// <summary>
        /// The registered account; the theories use this pair as the accepted case and change one
        /// of the two to get each rejected case.
        /// </summary>
        const string Email = "trooper@example.com", Password = "secret1";
        /// <summary>
        /// One server per test instance; its RequestLog lines read "METHOD path -&gt; status",
        /// which Served and Saved match by prefix.
        /// </summary>
        readonly CloudServer cloud;
        readonly string firmwareFolder;
        /// <summary>
        /// One state object shared by every transition's falseState in Go and by every controller's
        /// remainState, so a false decision always leads to this same object.
        /// </summary>
        readonly AIConnectivityState remain = State("RemainInState");

        public AccountTests()
        {
            // Files placed here are what the server offers for download, while downloaded files
            // land in DataPath itself; the firmware tests compare the two copies byte for byte.
            firmwareFolder = DataPath + "-firmware";
            Directory.CreateDirectory(firmwareFolder);
            cloud = new CloudServer(0, firmwareFolder);
            cloud.Start();
            cloud.AddAccount(Email, Password);
            // The settings are assigned before the services are made, so any read of them when a
            // service is created already sees this server's URLs.
            CloudService.CSSettings.ApiBaseUrl = cloud.BaseUrl;
            CloudService.CSSettings.FirmwareListUrl = cloud.FirmwareListUrl;
            Make<CloudService>();
            Make<ActionService>();
            Make<ProfileService>();
        }

        public override void Dispose()
        {
            // The server stops before the base cleanup runs; the folder is then deleted
            // recursively, and an IOException from a file still in use is swallowed so it cannot
            // fail a passing test.
            cloud.Stop();
            base.Dispose();
            try { Directory.Delete(firmwareFolder, true); } catch (IOException) { }
        }

        // ---- jobs

        [Theory]
        [InlineData(true, null, "CloudFirmware")]
        [InlineData(false, "SIGNIN", "Signin")]
        public void AuthCheckGoesOnWhenSignedInWithAProfileElseToSignIn(bool signedIn, string tap, string next)
        {
            // Only the signed-in case logs in first; the other case starts with no login, so the
            // check should take the not-found branch.
            if (signedIn) Assert.True(Await<bool>(cb => CloudService.Login(Email, Password, cb)));
            // The check state runs the cloud check; the found state loads the profile and shows
            // EMAIL; the not-found state offers SIGNIN and CREATE buttons.
            AIConnectivityState check = State("AuthCheckState", null, ScriptableObject.CreateInstance<AuthCloudCheckAIAction>());
            AIConnectivityState found = State("AuthCheckTokenFound", Ui("AuthCheckTokenFound", "EMAIL"), ScriptableObject.CreateInstance<AuthProfileLoadAIAction>());
            AIConnectivityState notFound = State("AuthCheckTokenNotFound", Ui("AuthCheckTokenNotFound", "SIGNIN", "CREATE"));
            // Both wait decisions hang off the check state, and whichever turns true picks the
            // found or the not-found branch.
            Go(check, ScriptableObject.CreateInstance<AuthCheckWaitAIDecision>(), found);
            Go(check, ScriptableObject.CreateInstance<AuthCheckNoTokenWaitDecision>(), notFound);
            Go(found, ScriptableObject.CreateInstance<AuthCheckProfileLoadedDecision>(), State("AuthCheckContinue"));
            // Each tap decision is configured with the button id it reacts to before the
            // transition is added.
            Go(notFound, Tap<AuthCheckButtonTapDecision>(d => d.id_to_check = "SIGNIN"), State("AuthCheckSignin"));
            Go(notFound, Tap<AuthCheckButtonTapDecision>(d => d.id_to_check = "CREATE"), State("AuthCheckCreateAccount"));
            AuthCheckAIContoller auth = Controller<AuthCheckAIContoller>("AuthCheck", check);

            // Frames run for 3.1 seconds before any tap, and one more step after the tap lets its
            // decision be seen; only the SIGNIN row taps at all.
            FrameLoop.Run(3.1f);
            if (tap != null) { Press(auth, tap); FrameLoop.Step(); }
            // Waits up to 10 seconds with the flag the tests pass wherever a cloud reply is
            // awaited.
            Assert.True(FrameLoop.RunUntil(() => auth.done, 10f, true));

            // Next comes from the InlineData: "CloudFirmware" after a loaded profile, "Signin"
            // after tapping SIGNIN.
            Assert.Equal(next, auth.Next);
            if (signedIn)
            {
                // When signed in, the EMAIL element's key3 holds the account email, and the
                // profile on the server has a trooper_number field, so the load left a profile
                // there.
                Assert.Equal(Email, auth.current_container.find("EMAIL").props.key3);
                Assert.Contains("\"trooper_number\"", cloud.GetProfile(Email));
            }
        }

        [Theory]
        [InlineData(Email, Password, "SigninDoneAIState", true)]
        [InlineData(Email, "wrong-password", "SigninDoneAIState", false)]
        [InlineData("trooper@example", Password, "SigninEmailAIState", false)]
        [InlineData(Email, "short", "SigninPasswordAIState", false)]
        public void SignInLogsInWithAValidEmailAndTheRightPasswordOnly(string email, string password, string stopsAt, bool signedIn)
        {
            SigninAIController signin = SignIn();
            // Enters email and then password, one per pass. A pass whose CONTINUE does not move
            // the state within 0.5 seconds breaks the loop. For example, "trooper@example" leaves
            // the controller on SigninEmailAIState, and the password is never typed.
            foreach (string text in new[] { email, password })
            {
                // The state is captured before typing, so the check afterwards compares against
                // the state the text was entered in.
                AI_State at = signin.currentState;
                // Each input state is given 1.1 seconds of frames before text is typed into it.
                FrameLoop.Run(1.1f);
                Type(signin, text);
                Press(signin, "CONTINUE");
                if (!FrameLoop.RunUntil(() => signin.currentState != at, 0.5f)) break;
            }
            // The transmit state is only reached once both inputs were accepted; it needs a server
            // round trip, hence the longer real-time wait.
            if (signin.currentState.name == "SigninTransmitState")
                Assert.True(FrameLoop.RunUntil(() => signin.done, 10f, true));

            Assert.Equal(stopsAt, signin.currentState.name);
            // Done holds exactly when Next is "AuthCheck". A wrong password still reaches
            // SigninDoneAIState and done, but leaves the user logged out, as the fourth InlineData
            // value shows.
            Assert.Equal(signin.done, signin.Next == "AuthCheck");
            Assert.Equal(signedIn, Await<bool>(CloudService.IsLoggedIn));
            // A rejected input leaves the text field's f1 at 1.
            if (!signin.done) Assert.Equal(1f, signin.textfield.props.f1);
            // Only rows that transmitted check the log: 200 for the right password, 401 for the
            // wrong one.
            if (signin.done) Assert.True(Served("POST /Prod/api/auth -> " + (signedIn ? "200" : "401")));
        }

        [Fact]
        public void SignInSendsAPasswordResetForTheEmailTyped()
        {
            SigninAIController signin = SignIn();
            Type(signin, Email);
            Press(signin, "CONTINUE");
            // The email must be accepted first, because the RESET_PASSWORD button exists only in
            // the password state's container.
            Assert.True(FrameLoop.RunUntil(() => signin.currentState.name == "SigninPasswordAIState", 1f));
            Press(signin, "RESET_PASSWORD");
            Assert.True(FrameLoop.RunUntil(() => signin.currentState.name == "SigninResetPasswordState", 1f));
            // The reset screen's TEXT element carries the email typed in the earlier state.
            Assert.Equal(Email, signin.current_container.find("TEXT").props.key3);

            // After the reset mail is sent, the flow returns to the password state; the request's
            // query carries the email with "@" encoded as "%40".
            Assert.True(FrameLoop.RunUntil(() => signin.currentState.name == "SigninPasswordAIState", 10f, true));
            Assert.True(Served("GET /Prod/api/auth/SendPasswordResetEmail?email=trooper%40example.com -> 200"));
        }

        [Theory]
        [InlineData("new@example.com", Password, Password, "CreateAccountDoneAIState")]
        [InlineData("new@example", Password, Password, "CreateAccountEmailAIState")]
        [InlineData("new@example.com", "short", "short", "CreateAccountPasswordAIState")]
        [InlineData("new@example.com", Password, "secret2", "CreateAccountConfirmAIState")]
        [InlineData(Email, Password, Password, "CreateAcountFailedState")]
        public void CreateAccountTakesAValidNewAccountOnly(string email, string password, string confirm, string stopsAt)
        {
            CreateAccountAIController create = CreateAccount();
            // The same stop-on-no-move loop as sign-in, over three inputs. For example, "secret1"
            // then "secret2" passes the password state and stops on CreateAccountConfirmAIState.
            foreach (string text in new[] { email, password, confirm })
            {
                AI_State at = create.currentState;
                Type(create, text);
                Press(create, "CONTINUE");
                if (!FrameLoop.RunUntil(() => create.currentState != at, 0.5f)) break;
            }
            // Leaving the transmit state takes a server reply, so this waits up to 10 seconds for
            // any next state.
            if (create.currentState.name == "CreateAccountTransmitState")
                Assert.True(FrameLoop.RunUntil(() => create.currentState.name != "CreateAccountTransmitState", 10f, true));

            Assert.Equal(stopsAt, create.currentState.name);
            // Only the done state counts as created, and only then may the controller be done with
            // Next "AuthCheck" and the user logged in.
            bool created = stopsAt == "CreateAccountDoneAIState";
            Assert.Equal(created, create.done && create.Next == "AuthCheck");
            Assert.Equal(created, Await<bool>(CloudService.IsLoggedIn));
            // The server holds the address either because it was just created or because it is the
            // constructor's account, whose row ends in CreateAcountFailedState.
            Assert.Equal(created || email == Email, cloud.HasAccount(email));
            // The input states' names end in "AIState" while the failed state's does not, so the
            // warning checks cover only rejected inputs; the done state is excluded by !created.
            if (stopsAt.EndsWith("AIState") && !created)
            {
                Assert.Equal(1f, create.textfield.props.f1);
                Assert.Equal("clip2", create.audioplayer.myAudioSource.clip.name); // the warning's clip
            }
        }

        [Fact]
        public void SignOutInSettingsTakesTheConnectivityFlowToChangeAccount()
        {
            // Logging in and loading the profile first lets the settings scene show the account
            // email.
            Assert.True(Await<bool>(cb => CloudService.Login(Email, Password, cb)));
            Await<bool>(ProfileService.Load);
            ServerService.AppPort = FreePort();
            Network(FreePort(), "fallen");
            Make<RobotDeviceCommand>();
            SceneServices();
            ConnectivityNavigationState navigation = ScriptableObject.CreateInstance<ConnectivityNavigationState>();
            // Built inactive so its fields are all assigned before activation; Unity runs Awake
            // and OnEnable on an added component only once its object becomes active.
            Settings_Scene settings = Inactive("Settings_Scene").AddComponent<Settings_Scene>();
            settings.signOutButton = Long("LongButton");
            settings.langButton = Long("LongButton");
            settings.robotButton = Long("LongButton");
            settings.directButton = Long("LongButton");
            settings.backButton = BackButton();
            settings.accountEmail = new GameObject("email").AddComponent<Text>();
            settings.activeRobotText = new GameObject("robot").AddComponent<Text>();
            settings.music = Switch("GlobalSwitchButton");
            settings.sfx = Switch("GlobalSwitchButton");
            // The same navigation state object is given to the connectivity scene below, which is
            // how the sign-out reaches that scene.
            settings.navigationState = navigation;
            settings.gameObject.SetActive(true);
            FrameLoop.Step();
            Assert.Equal(Email, settings.accountEmail.text);

            // Both button callbacks are invoked directly; afterwards the user must be logged out
            // and the active scene must become "connectivity" within 2 seconds.
            settings.signOutButton.tapped();
            settings.signOutButton.disassembleComplete();
            Assert.False(Await<bool>(CloudService.IsLoggedIn));
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "connectivity", 2f));

            // The canvas carries ScreenspaceCanvasService, and both controllers are parented under
            // it before the connectivity scene starts.
            GameObject canvas = new GameObject("ScreenspaceCanvas", typeof(Canvas), typeof(ScreenspaceCanvasService));
            // Built without startup; the assertion after the next step shows it sitting in
            // ConfirmAccountState once the connectivity scene has run.
            ConfirmAccountAIController confirm = Controller<ConfirmAccountAIController>("ConfirmAccount", State("ConfirmAccountState", Ui("ConfirmAccount", "SIGNIN", "CREATE")), false);
            Go(confirm.startState, Tap<ButtonTappedAIDecision>(d => d.id_to_check = "SIGNIN"), State("ConfirmAccountSigninState"));
            Go(confirm.startState, Tap<ButtonTappedAIDecision>(d => d.id_to_check = "CREATE"), State("ConfirmAccountCreateAccountState"));
            // The sign-in controller is also left unstarted; the checks below show it active, at
            // its email state, after SIGNIN is pressed in the confirm flow.
            SigninAIController signin = SignIn(false);
            confirm.transform.SetParent(canvas.transform);
            signin.transform.SetParent(canvas.transform);
            Connectivity_Scene connectivity = Inactive("Connectivity_Scene").AddComponent<Connectivity_Scene>();
            connectivity.navigationState = navigation;
            connectivity.gameObject.SetActive(true);
            FrameLoop.Step();
            Assert.Equal("ConfirmAccountState", confirm.currentState.name);

            Press(confirm, "SIGNIN");
            FrameLoop.Run(0.1f);
            Assert.Equal("Signin", confirm.Next);
            Assert.True(signin.aiActive);
            Assert.Equal("SigninEmailAIState", signin.currentState.name);
        }

        [Fact]
        public void ProfilePartsAreSavedToTheCloudAndLoadedBackElsewhere()
        {
            // Each change below goes through Saved, so the next change starts only after the
            // server stored the previous save.
            Assert.True(Await<bool>(cb => CloudService.Login(Email, Password, cb)));
            Assert.True(Await<bool>(ProfileService.Load));
            Saved(() => ProfileService.TrooperNumber = "TK-421");
            // "homewifi" appears twice in the input but comes back once in Networks after the
            // reload.
            Saved(() => ProfileService.ParseNetworks("homewifi\nhomewifi\nofficewifi"));
            // Only patrol slot 1 is saved, so slot 0 must read as empty after the reload.
            Saved(() => ProfileService.SavePatrol(1, JSON.Parse("{\"path\":[\"a\",\"b\"]}")));
            Saved(() => ProfileService.Music = false);
            Saved(() => ProfileService.Language = "german");
            // The action is looked up by its "Affirmative" key, and that key is what is compared
            // after the reload.
            ActionService.CustomActionItem action = new ActionService.CustomActionItem { id = "1", action = ActionService.Find("Affirmative"), name = "hello", audio_key = "hi", cat = ActionService.AudioCategory.SCOUT };
            Saved(() => ProfileService.Actions = new List<ActionService.CustomActionItem> { action });

            // Another phone: a new profile service and no local copy; it loads (as each screen does) more than once.
            PlayerPrefs.DeleteKey(CloudService.CSSettings.PPPlayerProfileKey);
            // Unity's Destroy takes effect at the end of the frame, so one step runs before the
            // new service is made and the old one is gone by then.
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<ProfileService>().gameObject);
            FrameLoop.Step();
            Make<ProfileService>();
            // Loading twice must leave the values intact, as each screen loads again.
            Assert.True(Await<bool>(ProfileService.Load));
            Assert.True(Await<bool>(ProfileService.Load));

            Assert.Equal("TK-421", ProfileService.TrooperNumber);
            Assert.Equal(new[] { "homewifi", "officewifi" }, ProfileService.Networks);
            Assert.Equal("b", (string)ProfileService.LoadPatrol(1)["path"][1]);
            Assert.False(ProfileService.HasPatrol(0));
            Assert.False(ProfileService.Music);
            // Sfx was never changed, so it must still be true after the reload.
            Assert.True(ProfileService.Sfx);
            Assert.Equal("german", ProfileService.Language);
            ActionService.CustomActionItem loaded = Assert.Single(ProfileService.Actions);
            Assert.Equal(new[] { "1", "hello", "hi", "Affirmative" }, new[] { loaded.id, loaded.name, loaded.audio_key, loaded.action.key });
            Assert.Equal(ActionService.AudioCategory.SCOUT, loaded.cat);
        }

        [Theory]
        [InlineData("2020-01-01T00:00:00", "2021-01-01T00:00:00", "TK-server")]
        [InlineData("2021-01-01T00:00:00", "2020-01-01T00:00:00", "TK-local")]
        public void ProfileLoadKeepsTheNewerOfTheLocalAndServerCopies(string local, string server, string kept)
        {
            Assert.True(Await<bool>(cb => CloudService.Login(Email, Password, cb)));
            // The server and the local copy get different trooper numbers and timestamps. For
            // example, local 2021 against server 2020 keeps "TK-local", and the server's copy is
            // overwritten with it.
            cloud.SetProfile(Email, "{\"trooper_number\":\"TK-server\",\"timestamp\":\"" + server + "\"}");
            PlayerPrefs.SetString(CloudService.CSSettings.PPPlayerProfileKey, "{\"trooper_number\":\"TK-local\",\"timestamp\":\"" + local + "\"}");

            Assert.True(Await<bool>(ProfileService.Load));

            Assert.Equal(kept, ProfileService.TrooperNumber);
            Assert.Contains(kept, cloud.GetProfile(Email));
            // Whichever copy wins ends up on the server and in PlayerPrefs alike.
            Assert.Contains(kept, PlayerPrefs.GetString(CloudService.CSSettings.PPPlayerProfileKey));
        }

        [Fact]
        public void CloudFirmwareDownloadsEachListedModuleNotYetOnThePhone()
        {
            // The m4 file exists only on the server; wifi_3.bin is placed in DataPath with the
            // same bytes the server holds, so it counts as already present.
            byte[] m4 = Firmware("m4_5.bin", 20000);
            File.WriteAllBytes(Path.Combine(DataPath, "wifi_3.bin"), Firmware("wifi_3.bin", 100));
            CloudFirmwareAIController firmware = CloudFirmware(cloud.FirmwareListUrl);

            Assert.True(FrameLoop.RunUntil(() => firmware.done, 10f, true));

            Assert.Equal("Registration", firmware.Next);
            Assert.Equal(m4, File.ReadAllBytes(Path.Combine(DataPath, "m4_5.bin")));
            // After the last download the METER shows "V5" with f1 at 1.
            Assert.Equal(new[] { "V5", "1" }, new[] { firmware.current_container.find("METER").props.key3, firmware.current_container.find("METER").props.f1.ToString() });
            Assert.True(Served("GET /Firmware/m4_5.bin -> 200"));
            // A prefix with no status, so any request for the wifi file at all would fail this
            // check.
            Assert.False(Served("GET /Firmware/wifi_3.bin"));
        }

        [Fact]
        public void CloudFirmwareSkipsAListedTypeItHasNoModuleFor()
        {
            byte[] m4 = Firmware("m4_5.bin", 20000);
            // Nothing is written to DataPath for the motor file, and no module has the "mc" cloud
            // name.
            Firmware("mc_7.bin", 300); // a motor file; the modules here are Wi-Fi and CPU only
            // The local wifi file is all zeros; only the version set on the module below marks it
            // as present.
            File.WriteAllBytes(Path.Combine(DataPath, "wifi_3.bin"), new byte[100]);
            CloudFirmwareAIController firmware = CloudFirmware(cloud.FirmwareListUrl);
            firmware.cloud.moduleByName("wifi").version = 3; // the Wi-Fi file already on the phone, not listed

            Assert.True(FrameLoop.RunUntil(() => firmware.done, 10f, true));

            Assert.Equal(m4, File.ReadAllBytes(Path.Combine(DataPath, "m4_5.bin")));
            Assert.False(Served("GET /Firmware/mc_7.bin"));
            // No download may be written under the wifi prefix with the motor file's version.
            Assert.False(File.Exists(Path.Combine(DataPath, "wifi_7.bin")));
        }

        [Theory]
        [InlineData("", "CloudFirmwareFailedState")]
        [InlineData("TK-421", "CloudFirmwareDoneAIState")]
        public void CloudFirmwareWithoutTheListStopsOnlyAPhoneWithNoRobot(string trooperNumber, string goesTo)
        {
            ProfileService.TrooperNumber = trooperNumber;
            // This URL has no listing behind it, so the query fails; the outcome then depends only
            // on whether a trooper number is set.
            CloudFirmwareAIController firmware = CloudFirmware(cloud.Root + "/Firmware/none");

            // Waits for either failure flag, then up to 3.5 seconds for the check state to hand
            // over.
            Assert.True(FrameLoop.RunUntil(() => firmware.failed_cloud_version || firmware.failed_cloud_has_robot, 10f, true));
            Assert.True(FrameLoop.RunUntil(() => firmware.currentState.name != "CloudFirmwareCheckState", 3.5f));
            Assert.Equal(goesTo, firmware.currentState.name);
        }

        [Fact]
        public void FirmwareSceneShowsTheListedVersionsAndDownloadsThemThroughItsMeters()
        {
            byte[] wifi = Firmware("wifi_3.bin", 100), m4 = Firmware("m4_5.bin", 20000);
            ServerService.AppPort = FreePort();
            Network(FreePort(), "fallen");
            Make<VideoService>();
            Firmware_Scene scene = Inactive("Firmware_Scene").AddComponent<Firmware_Scene>();
            scene.doneCanvas = new GameObject("done");
            scene.backButton = BackButton();
            // Six meters are made. Index 0 shows the wifi version 3, index 1 the m4 version 5, and
            // index 2 stays "0 : 0 : 0".
            scene.meters = Enumerable.Range(0, 6).Select(i => Meter()).ToArray();
            scene.gameObject.SetActive(true);

            // Waits for the listing to fill meter 1, then starts the download and waits for its
            // Progress to reach 100.
            Assert.True(FrameLoop.RunUntil(() => scene.meters[1].title_info.text == "5 : 0 : 0", 10f, true));
            Assert.Equal("3 : 0 : 0", scene.meters[0].title_info.text);
            Assert.Equal("0 : 0 : 0", scene.meters[2].title_info.text);
            scene.downloadFromCloud();
            Assert.True(FrameLoop.RunUntil(() => scene.meters[1].Progress == 100, 10f, true));

            Assert.Equal(wifi, File.ReadAllBytes(Path.Combine(DataPath, "wifi_3.bin")));
            Assert.Equal(m4, File.ReadAllBytes(Path.Combine(DataPath, "m4_5.bin")));
            // After the download, the meter's second number matches the listed version.
            Assert.Equal("5 : 5 : 0", scene.meters[1].title_info.text);
        }

        // ---- the scene data a job passes through, built with the project's own classes

        byte[] Firmware(string name, int size)
        {
            // The bytes depend on the index and the name's length, so different files differ; the
            // byte cast wraps. For "m4_5.bin" (length 8): i=0 gives 8, i=1 gives 15, and i=40
            // gives 288, which wraps to 32.
            byte[] bytes = Enumerable.Range(0, size).Select(i => (byte)(i * 7 + name.Length)).ToArray();
            // Written to the server's folder, not DataPath.
            File.WriteAllBytes(Path.Combine(firmwareFolder, name), bytes);
            return bytes;
        }

        CloudFirmwareAIController CloudFirmware(string listUrl)
        {
            ServerService.AppPort = FreePort();
            Network(FreePort(), "fallen");
            CloudFirmwareModules modules = ScriptableObject.CreateInstance<CloudFirmwareModules>();
            modules.url = listUrl;
            // Only two modules exist, wifi and m4, so any other listed type has nothing to match.
            modules.modules = new[] { Module("wifi", "wifi_", "Wi-Fi"), Module("m4", "m4_", "CPU") };
            AIConnectivityState check = State("CloudFirmwareCheckState", null, ScriptableObject.CreateInstance<CloudFirmwareQueryAIAction>());
            AIConnectivityState need = State("CloudFirmwareNeedState", null, ScriptableObject.CreateInstance<CloudFirmwareNeededAIAction>());
            AIConnectivityState download = State("CloudFirmwareDownloadState", Ui("CloudFirmwareDownload", "METER"), ScriptableObject.CreateInstance<CloudFirmwareDownloadAIAction>());
            Go(check, ScriptableObject.CreateInstance<CloudFirmwareQueryDoneAIDecision>(), need);
            // A failed query splits in two: the failed state, or straight to the done state when
            // the has-robot decision is true.
            Go(check, ScriptableObject.CreateInstance<CloudFirmwareQueryFailedAiDecision>(), State("CloudFirmwareFailedState"));
            Go(check, ScriptableObject.CreateInstance<CloudFirmwareQueryFailedHasRobotAIDecision>(), State("CloudFirmwareDoneAIState"));
            Go(need, ScriptableObject.CreateInstance<CloudFirmwareDownloadNeededAIDecision>(), download);
            Go(need, ScriptableObject.CreateInstance<CloudFirmwareAllDoneAIDecision>(), State("CloudFirmwareCompletedState"));
            // The download state returns to the need state, so modules are fetched one per pass
            // until the all-done decision holds.
            Go(download, ScriptableObject.CreateInstance<CloudFirmwareDownloadCompletedAIDecision>(), need);
            // Created without startup so the module list is assigned before StartUpAI runs.
            CloudFirmwareAIController c = Controller<CloudFirmwareAIController>("CloudFirmware", check, false);
            c.cloud = modules;
            c.StartUpAI(null);
            return c;
        }

        static FirmwareModule Module(string cloudName, string prefix, string locKey)
        {
            FirmwareModule m = ScriptableObject.CreateInstance<FirmwareModule>();
            m.cloud_name = cloudName;
            m.prefix = prefix;
            m.loc_key = locKey;
            return m;
        }

        static DownloadMeter Meter()
        {
            // Kept inactive until every field is assigned, then activated.
            DownloadMeter m = Inactive("DownloadMeter").AddComponent<DownloadMeter>();
            m.pip = new GameObject("pip", typeof(SpriteRenderer));
            m.pipBackground = new GameObject("pipBackground", typeof(SpriteRenderer));
            m.title = new GameObject("title").AddComponent<Text>();
            m.title_info = new GameObject("title_info").AddComponent<Text>();
            m.ok = new GameObject("ok");
            m.cancel = new GameObject("cancel");
            m.upArrow = new GameObject("upArrow");
            m.gameObject.SetActive(true);
            return m;
        }

        CreateAccountAIController CreateAccount()
        {
            // Each input state runs a length check and then a validation; every cancel leads to
            // one shared cancel state.
            AIConnectivityState email = State("CreateAccountEmailAIState", Ui("CreateAccountEmail", "EMAIL"),
                ScriptableObject.CreateInstance<CreateAccountCheckTextLengthAIAction>(), ScriptableObject.CreateInstance<CreateAccountValidateEmailAIAction>());
            AIConnectivityState password = State("CreateAccountPasswordAIState", Ui("CreateAccountPassword", "PASSWORD"),
                ScriptableObject.CreateInstance<CreateAccountCheckPasswordLengthAIAction>(), ScriptableObject.CreateInstance<CreateAccountValidatePasswordAIAction>());
            AIConnectivityState confirm = State("CreateAccountConfirmAIState", Ui("CreateAccountConfirm", "CONFIRM"), ScriptableObject.CreateInstance<CreateAccountConfirmPasswordAIAction>());
            AIConnectivityState transmit = State("CreateAccountTransmitState", Ui("CreateAccountTransmit", "TEXT"), ScriptableObject.CreateInstance<CreateAccountTransmitAIAction>());
            AIConnectivityState failed = State("CreateAcountFailedState", Ui("CreateAccountFailed", "TEXT"));
            AIConnectivityState cancel = State("CreateAccountGotoConfirmAccount");
            Go(email, ScriptableObject.CreateInstance<CreateAccountEmailDoneDecision>(), password);
            Go(email, ScriptableObject.CreateInstance<CreateAccountEmailCancelAIDecision>(), cancel);
            Go(password, ScriptableObject.CreateInstance<CreateAccountPasswordDoneDecision>(), confirm);
            Go(password, ScriptableObject.CreateInstance<CreateAccountPasswordCancelDecision>(), cancel);
            Go(confirm, ScriptableObject.CreateInstance<CreateAccountConfirmDoneDecision>(), transmit);
            Go(confirm, ScriptableObject.CreateInstance<CreateAccountConfirmCancelDecision>(), cancel);
            Go(transmit, ScriptableObject.CreateInstance<CreateAccountTransmitDoneDecision>(), State("CreateAccountDoneAIState"));
            Go(transmit, ScriptableObject.CreateInstance<CreateAccountTransmitFailedAIDecision>(), failed);
            // The failed state returns to the email state only on CONTINUE.
            Go(failed, Tap<ButtonTappedAIDecision>(d => d.id_to_check = "CONTINUE"), email);
            return Controller<CreateAccountAIController>("CreateAccount", email);
        }

        /// <summary>
        /// startUp lets the settings test leave the controller idle until the confirm flow hands
        /// over to it.
        /// </summary>
        SigninAIController SignIn(bool startUp = true)
        {
            AIConnectivityState email = State("SigninEmailAIState", Ui("SigninEmail", "EMAIL"),
                ScriptableObject.CreateInstance<SigninCheckTextLengthAIAction>(), ScriptableObject.CreateInstance<SigninValidateEmailAIAction>());
            AIConnectivityState password = State("SigninPasswordAIState", Ui("SigninPassword", "PASSWORD", "RESET_PASSWORD"),
                ScriptableObject.CreateInstance<SigninCheckPasswordLengthAIAction>(), ScriptableObject.CreateInstance<SigninValidatePasswordAIAction>());
            AIConnectivityState reset = State("SigninResetPasswordState", Ui("SigninResetPassword", "TEXT"), ScriptableObject.CreateInstance<SigninResetPasswordAIAction>());
            AIConnectivityState transmit = State("SigninTransmitState", Ui("SigninTransmit", "TEXT"), ScriptableObject.CreateInstance<SignInTransmitAIAction>());
            AIConnectivityState cancel = State("SigninCancelAIState");
            Go(email, ScriptableObject.CreateInstance<SigninEmailDoneDecision>(), password);
            Go(email, ScriptableObject.CreateInstance<SigninEmailCancelDecision>(), cancel);
            Go(password, ScriptableObject.CreateInstance<SigninPasswordDoneDecision>(), transmit);
            // The reset path uses a generic tap decision on RESET_PASSWORD; the reset state
            // returns here once its sent decision holds.
            Go(password, Tap<ButtonTappedAIDecision>(d => d.id_to_check = "RESET_PASSWORD"), reset);
            Go(password, ScriptableObject.CreateInstance<SigninPasswordCancelDecision>(), cancel);
            Go(reset, ScriptableObject.CreateInstance<SigninResetPasswordSentAIDecision>(), password);
            Go(transmit, ScriptableObject.CreateInstance<SigninTransmitDoneDecision>(), State("SigninDoneAIState"));
            return Controller<SigninAIController>("Signin", email, startUp);
        }

        static AIConnectivityState State(string name, GameObject ui = null, params AI_Action[] actions)
        {
            AIConnectivityState s = ScriptableObject.CreateInstance<AIConnectivityState>();
            s.name = name;
            s.ui_container = ui;
            s.actions = actions;
            // The transitions start as an empty array so that Go can append to it without a null
            // check.
            s.transitions = new AI_Transition[0];
            return s;
        }

        void Go(AI_State from, AI_Decision decision, AI_State to)
        {
            // Concat builds a new array each call, so transitions stay in the order Go was called.
            from.transitions = from.transitions.Concat(new[] { new AI_Transition { decision = decision, trueState = to, falseState = remain } }).ToArray();
        }

        static T Tap<T>(Action<T> set) where T : AI_Decision
        {
            // The decision is created and configured before it is returned, so its id is set
            // before any transition uses it.
            T d = ScriptableObject.CreateInstance<T>();
            set(d);
            return d;
        }

        // A container prefab (kept inactive, as an asset) whose children are plain UI elements with these ids.
        static GameObject Ui(string id, params string[] children)
        {
            GameObject prefab = new GameObject(id);
            prefab.SetActive(false);
            UIContainer container = prefab.AddComponent<UIContainer>();
            container.id = id;
            GameObject element = new GameObject("element", typeof(CoreUIBase));
            element.SetActive(false);
            RectTransform rt = new GameObject("rt").AddComponent<RectTransform>();
            // The four common ids are added to every container, and Distinct keeps a listed
            // CONTINUE from appearing twice. All entries share one element prefab and one
            // RectTransform, and each starts with an empty key3.
            container.list = children.Concat(new[] { "CANCEL", "CONTINUE", "WARNING_LEFT", "WARNING_RIGHT" }).Distinct()
                .Select(c => new UIInfo { name = c, prefab = element, rt = rt, element = new UIElement.Props { id = c, key3 = string.Empty } }).ToArray();
            return prefab;
        }

        T Controller<T>(string id, AIConnectivityState start, bool startUp = true) where T : ConnectivityAIStateController
        {
            T c = new GameObject(id).AddComponent<T>();
            c.ID = id;
            c.startState = start;
            c.remainState = remain;
            GameObject speaker = new GameObject("audio");
            COREAudioPlayer player = speaker.AddComponent<COREAudioPlayer>();
            player.myAudioSource = speaker.AddComponent<AudioSource>();
            player.MyClips = ScriptableObject.CreateInstance<SOAudioClipContainer>();
            // Four one-sample clips named clip0 to clip3, so a test can tell which clip played by
            // its name.
            player.MyClips.MyAudioClips = Enumerable.Range(0, 4).Select(i => AudioClip.Create("clip" + i, 1, 1, 44100, false)).ToArray();
            c.audioplayer = player;
            // Only controllers made with startUp run StartUpAI here; the others are started by the
            // caller or the scene.
            if (startUp) c.StartUpAI(null);
            return c;
        }

        static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        static GlobalButton BackButton()
        {
            GlobalButton b = Inactive("GlobalButton").AddComponent<GlobalButton>();
            b.ticker = new GameObject("ticker", typeof(Text)).AddComponent<GlobalTickerText>();
            b.ticker_ab = new GameObject("ticker_ab", typeof(Text)).AddComponent<GlobalTickerText>();
            // The icon object carries a BoxCollider and a GlobalButtonIcon along with the
            // SpriteRenderer the field takes.
            b.icon = new GameObject("icon", typeof(BoxCollider), typeof(GlobalButtonIcon)).AddComponent<SpriteRenderer>();
            return b;
        }

        // Makes one change to the profile and waits for the cloud to store the save that it sends.
        void Saved(Action change)
        {
            // Counts only successful profile saves, by prefix.
            Func<int> saves = () => cloud.RequestLog.Count(l => l.StartsWith("POST /Prod/api/stormtrooper/profile -> 200"));
            // The count is taken before the change, so a save the change sends at once is still
            // seen as new.
            int before = saves();
            change();
            Assert.True(FrameLoop.RunUntil(() => saves() > before, 10f, true));
        }

        /// <summary>
        /// A prefix match, so a request given without its status matches any answer.
        /// </summary>
        bool Served(string request) { return cloud.RequestLog.Any(l => l.StartsWith(request)); }

        /// <summary>
        /// Fires the element with that id in the controller's current container, so the id must be
        /// in that state's Ui list.
        /// </summary>
        static void Press(ConnectivityAIStateController c, string id) { c.current_container.find(id).invoke(); }

        /// <summary>
        /// Only sets the text field's key3; no key events are simulated.
        /// </summary>
        static void Type(ConnectivityAIStateController c, string text) { c.textfield.props.key3 = text; }

        // Runs frames (in real time: the cloud answers on another thread) until the callback has its result.
        static T Await<T>(Action<Action<T>> call)
        {
            bool done = false;
            T result = default(T);
            // The callback stores the result and sets the flag that the frame loop waits on.
            call(r => { result = r; done = true; });
            Assert.True(FrameLoop.RunUntil(() => done, 10f, true));
            return result;
        }
    }
}
