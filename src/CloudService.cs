/*
 * Wraps a REST account and profile backend for a Unity game as one scene-persistent object. Each
 * static method forwards to a coroutine on that single instance. Most operations first run
 * _apiOnline to probe the API, then _getAccessToken to obtain a token from the stored refresh
 * token or the stored email and password, then send a WWW request with that token in an auth-token
 * header. Results come back through callbacks, not return values. Auth info, stored credentials
 * and the player profile live in PlayerPrefs under the CSSettings keys. The online flag and the
 * time of the next allowed probe are shared by every call through isOnline and nextOnlineCheck.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class CloudService : MonoBehaviour
{
    /// <summary>
    /// Each URL property is rebuilt from ApiBaseUrl on every read, so assigning ApiBaseUrl at
    /// runtime redirects every endpoint at once. The PP keys name the three PlayerPrefs entries
    /// that login writes and logout deletes.
    /// </summary>
    public static class CSSettings
    {
        // Settings: the API's base URL and the firmware list's address (Firmware_Scene); the player and the
        // tests point them at the cloud stand-in.
        public static string ApiBaseUrl = "https://cloud-api.example/Prod/api";
        public static string FirmwareListUrl = "https://updates.example/Firmware/LatestVersion";

        public static string ReauthUrl { get { return ApiBaseUrl + "/auth/reauth"; } }
        public static string AuthUrl { get { return ApiBaseUrl + "/auth"; } }
        public static string ProfileUrl { get { return ApiBaseUrl + "/stormtrooper/profile"; } }
        public static string IsApiOnlineUrl { get { return ApiBaseUrl + "/stormtrooper/apionline"; } }
        public static string SendEmailVerificationUrl { get { return ApiBaseUrl + "/auth/SendVerificationEmail"; } }
        public static string SendPasswordResetUrl { get { return ApiBaseUrl + "/auth/SendPasswordResetEmail"; } }
        public static string BaseAppApiUrl { get { return ApiBaseUrl + "/stormtrooper"; } }
        public static string BaseAuthApiUrl { get { return ApiBaseUrl + "/auth"; } }
        public static string CreateUserUrl { get { return ApiBaseUrl + "/auth/createuser"; } }
        /// <summary>
        /// A format string whose {0} _getNode fills with the node path as given, with no escaping:
        /// the path "missions" gives ApiBaseUrl + "/stormtrooper?node=missions".
        /// </summary>
        public static string NodeUrl { get { return ApiBaseUrl + "/stormtrooper?node={0}"; } }

        public static string PPAuthInfoKey { get { return "auth"; } }
        public static string PPStoredCredsKey { get { return "storedCreds"; } }
        public static string PPPlayerProfileKey { get { return "playerProfile"; } }
    }

    /// <summary>
    /// Set by the first Awake. Every static member dereferences it, so calling one before any
    /// CloudService has woken throws NullReferenceException.
    /// </summary>
    private static CloudService instance = null;

    /// <summary>
    /// The first instance keeps itself and survives scene loads. Any later copy destroys its own
    /// GameObject, so static calls always reach the first one.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Marks the service online with no backoff, so the non-required probe that follows always
    /// makes a request, and its outcome updates isOnline and nextOnlineCheck.
    /// </summary>
    void Start()
    {
        instance.isOnline = true;
        instance.nextOnlineCheck = DateTime.UtcNow;

        bool isApiOnline = false;
        StartCoroutine(_apiOnline((online) =>
        {
            isApiOnline = online;
        }, false));
    }

    void Update()
    {

    }

    /// <summary>
    /// Reads the email from the stored credentials JSON. Returns a single space when no credentials
    /// are stored or they fail to parse.
    /// </summary>
    string email
    {
        get
        {
            string retVal = " ";
            if (PlayerPrefs.HasKey(CSSettings.PPStoredCredsKey))
            {
                JSONNode storedJson = ParseJson(PlayerPrefs.GetString(CSSettings.PPStoredCredsKey));
                if (storedJson != null)
                {
                    retVal = storedJson["email"];
                }
                return retVal;
            }
            else
            {
                return retVal;
            }
        }
    }

    public bool isOnline { get; set; }
    /// <summary>
    /// While offline, a probe that is not required is skipped until this UTC time passes. A failed
    /// probe sets it five minutes ahead.
    /// </summary>
    public DateTime nextOnlineCheck { get; private set; }

    public static string Email { get { return instance.email; } }
    public static bool IsOnline { get { return instance.isOnline; } }

    #region Public Methods
    public static void Login(string email, string password, Action<bool> callback_)
    {
        instance.login(email, password, callback_);
    }

    void login(string email, string password, Action<bool> callback_)
    {
        StartCoroutine(_login(email, password, callback_));
    }

    /// <summary>
    /// Forces a real probe even during backoff. If the API answers, password auth runs; it stores
    /// the auth info and credentials on success. The callback gets true only when a non-empty
    /// access token came back. When offline, it reports false without contacting the auth endpoint.
    /// </summary>
    IEnumerator _login(string email, string password, Action<bool> callback_)
    {
        bool isApiOnline = true;
        yield return StartCoroutine(_apiOnline((online) =>
        {
            isApiOnline = online;
        }, true));


        if (isApiOnline)
        {
            //authentication.
            yield return StartCoroutine(_authWithPassword(email, password, (token) =>
            {
                if (string.IsNullOrEmpty(token))
                {
                    callback_(false);
                }
                else
                {
                    callback_(true);
                }
            }));
        }
        else
        {
            callback_(false);
        }
    }

    public static void IsLoggedIn(Action<bool> callback_)
    {
        instance.isLoggedIn(callback_);
    }

    /// <summary>
    /// Purely local and synchronous: true when both the auth info and the stored credentials keys
    /// exist, with no network check and no check of token validity.
    /// </summary>
    void isLoggedIn(Action<bool> callback_)
    {

        if (PlayerPrefs.HasKey(CSSettings.PPAuthInfoKey) && PlayerPrefs.HasKey(CSSettings.PPStoredCredsKey))
        {
            string authInfo = PlayerPrefs.GetString(CSSettings.PPAuthInfoKey);
            callback_(true);
        }
        else
        {
            callback_(false);
        }
    }

    public static void IsEmailVerified(Action<bool> callback_)
    {
        instance.isEmailVerified(callback_);
    }

    /// <summary>
    /// Calls back true at once, without consulting the server or the cached isEmailVerified flag.
    /// </summary>
    void isEmailVerified(Action<bool> callback_)
    {
        callback_(true);
    }
    
    IEnumerator _isEmailVerified(Action<bool> callback_)
    {
        bool isApiOnline = true;

        bool isLoggedIn = false;
        // isLoggedIn invokes its callback synchronously, so isLoggedIn is already set when the
        // check below runs.
        this.isLoggedIn((c) =>
        {
            isLoggedIn = c;
        });

        if (!isLoggedIn)
        {
            callback_(false);
        }
        else
        {
            // Not required, so during an offline backoff this returns the cached false and the
            // cached-flag branch below is taken.
            yield return StartCoroutine(_apiOnline((online) =>
            {
                isApiOnline = online;
            }, false));

            if (isApiOnline)
            {
                string jwt = string.Empty;
                yield return StartCoroutine(_getAccessToken((token) =>
                {
                    jwt = token;
                }));

                if (string.IsNullOrEmpty(jwt))
                {
                    callback_(false);
                }
                else
                {
                    bool verif = false;
                    // Read after _getAccessToken, because reauth or password auth has just
                    // overwritten the auth info with the fresh server response that carries the
                    // flag.
                    JSONNode json = ParseJson(PlayerPrefs.GetString(CSSettings.PPAuthInfoKey));
                    if (json != null)
                    {
                        verif = json["isEmailVerified"].AsBool;
                    }
                    callback_(verif);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString(CSSettings.PPAuthInfoKey)))
                {
                    bool verif = false;
                    JSONNode json = ParseJson(PlayerPrefs.GetString(CSSettings.PPAuthInfoKey));
                    if (json != null)
                    {
                        verif = json["isEmailVerified"].AsBool;
                    }
                    callback_(verif);
                }
                else
                {
                    callback_(false);
                }
            }
        }
    }

    public static void LogOut(Action<bool> callback_)
    {
        instance.logOut(callback_);
    }

    /// <summary>
    /// Deletes whichever of the three keys exist and always reports true. Afterwards isLoggedIn is
    /// false and _getAccessToken has nothing to authenticate with.
    /// </summary>
    void logOut(Action<bool> callback_)
    {
        if (PlayerPrefs.HasKey(CSSettings.PPAuthInfoKey))
        {
            PlayerPrefs.DeleteKey(CSSettings.PPAuthInfoKey);
        }
        if (PlayerPrefs.HasKey(CSSettings.PPStoredCredsKey))
        {
            PlayerPrefs.DeleteKey(CSSettings.PPStoredCredsKey);
        }
        if (PlayerPrefs.HasKey(CSSettings.PPPlayerProfileKey))
        {
            PlayerPrefs.DeleteKey(CSSettings.PPPlayerProfileKey);
        }
        callback_(true);
    }

    public static void CreateUser(string email, string password, Action<bool> callback_)
    {
        instance.createUser(email, password, callback_);
    }

    void createUser(string email, string password, Action<bool> callback_)
    {
        StartCoroutine(_createUser(email, password, callback_));
    }

    /// <summary>
    /// Forces a probe, then posts a JSON body with the email and password and no token. On success,
    /// the response is stored as auth info and the credentials are stored next to it, just as after
    /// a login, so later token fetches can use them.
    /// </summary>
    IEnumerator _createUser(string email, string password, Action<bool> callback_)
    {
        bool isApiOnline = true;
        yield return StartCoroutine(_apiOnline((online) =>
        {
            isApiOnline = online;
        }, true));

        if (isApiOnline)
        {
            // Parsing "{}" is how this class creates an empty JSON object to fill in.
            JSONNode jsonPostData = ParseJson("{}");
            jsonPostData["email"] = email;
            jsonPostData["password"] = password;
            WWW www = BuildWWWPost(CloudService.CSSettings.CreateUserUrl, string.Empty, jsonPostData.ToString());
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                callback_(false);
            }
            else
            {
                JSONNode jsonAuthInfo = ParseJson(www.text);

                JSONNode jsonStoredCreds = ParseJson("{}");
                jsonStoredCreds["email"] = email;
                jsonStoredCreds["password"] = password;

                PlayerPrefs.SetString(CloudService.CSSettings.PPAuthInfoKey, jsonAuthInfo.ToString());
                PlayerPrefs.SetString(CloudService.CSSettings.PPStoredCredsKey, jsonStoredCreds.ToString());
                callback_(true);
            }
        }
        else
        {
            callback_(false);
        }
    }

    public static void GetNode(string path, Action<JSONNode> callback_)
    {
        instance.getNode(path, callback_);
    }

    void getNode(string path, Action<JSONNode> callback_)
    {
        StartCoroutine(_getNode(path, callback_));
    }

    /// <summary>
    /// The callback always receives a JSONNode. It gets an empty object when offline or when no
    /// token could be obtained, an object with an "error" field on an HTTP error, and otherwise the
    /// parsed response.
    /// </summary>
    IEnumerator _getNode(string path, Action<JSONNode> callback_)
    {
        bool isApiOnline = true;
        yield return StartCoroutine(_apiOnline((online) =>
        {
            isApiOnline = online;
        }, true));

        if (isApiOnline)
        {
            string jwt = string.Empty;
            yield return StartCoroutine(_getAccessToken((token) =>
            {
                jwt = token;
            }));

            if (string.IsNullOrEmpty(jwt))
            {
                callback_(ParseJson("{}"));
            }
            else
            {
                string url = string.Format(CloudService.CSSettings.NodeUrl, path);

                WWW www = BuildWWWGet(url, jwt, string.Empty);

                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    JSONNode json = ParseJson("{}");
                    json["error"] = www.error;
                    callback_(json);
                }
                else
                {
                    JSONNode json = ParseJson(www.text);
                    callback_(json);
                    Debug.Log(www.text);
                }
            }
        }
        else
        {
            callback_(ParseJson("{}"));
        }
    }

    public static void GetPlayerProfile(Action<JSONNode> callback_)
    {
        instance.getPlayerProfile(callback_);
    }

    void getPlayerProfile(Action<JSONNode> callback_)
    {
        StartCoroutine(_getPlayerProfile(callback_));
    }

    /// <summary>
    /// Uses a non-required probe, so during the five-minute backoff it goes straight to the cached
    /// profile. When online, it reconciles the server copy with the local cache by timestamp, and
    /// the newer one becomes both the stored and the returned profile.
    /// </summary>
    IEnumerator _getPlayerProfile(Action<JSONNode> callback_)
    {
        bool isApiOnline = true;
        yield return StartCoroutine(_apiOnline((online) =>
        {
            isApiOnline = online;
        }, false));

        if (isApiOnline)
        {
            string jwt = string.Empty;
            yield return StartCoroutine(_getAccessToken((token) =>
            {
                jwt = token;
            }));

            if (string.IsNullOrEmpty(jwt))
            {
                callback_(ParseJson("{}"));
            }
            else
            {
                WWW www = BuildWWWGet(CloudService.CSSettings.ProfileUrl, jwt, string.Empty);
                
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    JSONNode json = ParseJson("{}");
                    json["error"] = www.error;
                    callback_(json);
                }
                else
                {
                    // An empty body or the literal text "null" means the server holds no profile.
                    // A fresh default is uploaded, and the callback gets whatever
                    // _savePlayerProfile returns: the server response, an error, or an empty
                    // object.
                    if (string.IsNullOrEmpty(www.text) || www.text == "null")
                    {
                        JSONNode json = NewLocalProfile();
                        yield return StartCoroutine(_savePlayerProfile(json.ToString(), p =>
                        {
                            json = p;
                        }));

                        callback_(json);
                    }
                    else
                    {
                        JSONNode serverJson = ParseJson(www.text);

                        if (PlayerPrefs.HasKey(CSSettings.PPPlayerProfileKey))
                        {

                            string localProfileStr = PlayerPrefs.GetString(CSSettings.PPPlayerProfileKey);
                            Debug.Log(localProfileStr);

                            JSONNode localJson = ParseJson(localProfileStr);
                            if (localJson != null)
                            {
                                DateTime serverProfileTimestamp;
                                // A failed parse leaves DateTime.MinValue, so any parsed local
                                // timestamp beats a server profile without one.
                                bool serverParsed = DateTime.TryParse((string)(serverJson["timestamp"]??string.Empty), out serverProfileTimestamp);

                                DateTime localProfileTimestamp;
                                bool localParsed = DateTime.TryParse((string)(localJson["timestamp"] ?? string.Empty), out localProfileTimestamp);

                                // Local wins only when it is strictly newer. With a local 12:05
                                // and a server 12:00, the local copy is uploaded and the server's
                                // reply is returned. On a tie, or when the local timestamp does
                                // not parse, the server copy is cached and returned.
                                if (localParsed && localProfileTimestamp > serverProfileTimestamp)
                                {
                                    JSONNode uploadedProfileJson = ParseJson("{}");

                                    yield return StartCoroutine(_savePlayerProfile(localJson.ToString(), p =>
                                    {
                                        uploadedProfileJson = p;
                                    }));

                                    callback_(uploadedProfileJson);
                                }
                                else
                                {
                                    PlayerPrefs.SetString(CSSettings.PPPlayerProfileKey, serverJson.ToString());
                                    callback_(serverJson);
                                }
                            }
                            else
                            {
                                PlayerPrefs.SetString(CSSettings.PPPlayerProfileKey, serverJson.ToString());
                                callback_(serverJson);
                            }
                        }
                        else
                        {
                            PlayerPrefs.SetString(CSSettings.PPPlayerProfileKey, serverJson.ToString());
                            callback_(serverJson);
                        }
                    }

                    Debug.Log(www.text);
                }
            }
        }
        else
        {
            // Offline: returns the cached profile as is. When none exists, it returns a new
            // default that is not written to PlayerPrefs.
            Debug.Log("Offline...getting prefs from local");
            if (PlayerPrefs.HasKey(CSSettings.PPPlayerProfileKey))
            {
                string playerProfile = PlayerPrefs.GetString(CSSettings.PPPlayerProfileKey);

                callback_(ParseJson(playerProfile));
            }
            else
            {
                JSONNode json = NewLocalProfile();

                callback_(json);
            }
        }
    }

    public static void SavePlayerProfile(string json, Action<JSONNode> callback_)
    {
        instance.savePlayerProfile(json, callback_);
    }

    void savePlayerProfile(string json, Action<JSONNode> callback_)
    {
        StartCoroutine(_savePlayerProfile(json, callback_));
    }

    /// <summary>
    /// Online: posts the JSON with the token and caches the server's reply as the local profile.
    /// Offline: stamps the profile with the current time and caches it. That fresh timestamp makes
    /// the next online _getPlayerProfile treat the local copy as newer and upload it.
    /// </summary>
    IEnumerator _savePlayerProfile(string json, Action<JSONNode> callback_)
    {
        bool isApiOnline = true;
        yield return StartCoroutine(_apiOnline((online) =>
        {
            isApiOnline = online;
        }, false));

        if (isApiOnline)
        {
            string jwt = string.Empty;
            yield return StartCoroutine(_getAccessToken((token) =>
            {
                jwt = token;
            }));

            if (string.IsNullOrEmpty(jwt))
            {
                callback_(ParseJson("{}"));
            }
            else
            {
                WWW www = BuildWWWPost(CloudService.CSSettings.ProfileUrl, jwt, json);
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    // The error text goes to the callback in place of a JSON node, and the local
                    // cache is left untouched.
                    callback_(www.error);
                }
                else
                {
                    Debug.Log(www.text);

                    JSONNode jsonResponse = ParseJson(www.text);
                    PlayerPrefs.SetString(CSSettings.PPPlayerProfileKey, jsonResponse.ToString());

                    callback_(jsonResponse);
                }
            }
        }
        else
        {
            JSONNode j = ParseJson(json);
            // DateTime.ToString uses the current culture, and the DateTime.TryParse calls in
            // _getPlayerProfile read it back with that same culture.
            j["timestamp"] = DateTime.UtcNow.ToString();
            PlayerPrefs.SetString(CSSettings.PPPlayerProfileKey, j.ToString());
            callback_(j);
        }
    }

    public static void SendVerificationEmail(Action<bool> callback_)
    {
        instance.sendVerificationEmail(callback_);
    }

    void sendVerificationEmail(Action<bool> callback_)
    {
        StartCoroutine(_sendVerificationEmail(callback_));
    }

    /// <summary>
    /// Needs a token from the stored auth info or credentials. The callback gets true only when the
    /// GET completes without a WWW error.
    /// </summary>
    IEnumerator _sendVerificationEmail(Action<bool> callback_)
    {
        bool isApiOnline = true;
        yield return StartCoroutine(_apiOnline((online) =>
        {
            isApiOnline = online;
        }, true));

        if (isApiOnline)
        {
            string jwt = string.Empty;
            yield return StartCoroutine(_getAccessToken((token) =>
            {
                jwt = token;
            }));

            if (string.IsNullOrEmpty(jwt))
            {
                callback_(false);
            }
            else
            {
                WWW www = BuildWWWGet(CloudService.CSSettings.SendEmailVerificationUrl, jwt, string.Empty);
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log(www.error);
                    callback_(false);
                }
                else
                {
                    callback_(true);
                }
            }
        }
        else
        {
            callback_(false);
        }
    }

    public static void SendPasswordResetEmail(string email, Action<bool> callback_)
    {
        instance.sendPasswordResetEmail(email, callback_);
    }

    void sendPasswordResetEmail(string email, Action<bool> callback_)
    {
        StartCoroutine(_sendPasswordResetEmail(email, callback_));
    }

    /// <summary>
    /// Needs no token. The email is escaped into the query string, and a null email is sent as an
    /// empty value.
    /// </summary>
    IEnumerator _sendPasswordResetEmail(string email, Action<bool> callback_)
    {
        bool isApiOnline = true;
        yield return StartCoroutine(_apiOnline((online) =>
        {
            isApiOnline = online;
        }, true));

        if (isApiOnline)
        {
            WWWForm form = new WWWForm();
            form.AddField("email", email);
            WWW www = BuildWWWGet(CloudService.CSSettings.SendPasswordResetUrl + "?email=" + Uri.EscapeDataString(email ?? string.Empty), string.Empty, string.Empty);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                callback_(false);
            }
            else
            {
                callback_(true);
            }
        }
        else
        {
            callback_(false);
        }
    }

    public static void TryReconnectOnline(Action<bool> callback_)
    {
        instance.tryToReconnectOnline(callback_);
    }

    /// <summary>
    /// Forces a probe past any backoff. A success also sets isOnline back to true and clears the
    /// backoff.
    /// </summary>
    void tryToReconnectOnline(Action<bool> callback_)
    {
        StartCoroutine(_apiOnline((obj) =>
        {
            callback_(obj);
        }, true));
    }
    #endregion Public Methods

    #region Private Methods
    /// <summary>
    /// Supplying a byte body makes WWW send a POST. The auth-token header is added only for a
    /// non-empty token, and the body is the JSON text encoded as UTF-8.
    /// </summary>
    static WWW BuildWWWPost(string url, string jwt, string jsonContent)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(jwt))
        {
            dict.Add("auth-token", jwt);
        }
        dict.Add("Accept", "application/json");
        dict.Add("Content-Type", "application/json");

        byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonContent);

        WWW www = new WWW(url, data, dict);

        return www;
    }

    /// <summary>
    /// Null post data makes WWW send a GET. Only the optional auth-token header is attached.
    /// </summary>
    static WWW BuildWWWGet(string url, string jwt, string jsonContent)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(jwt))
        {
            dict.Add("auth-token", jwt);
        }

        WWW www = new WWW(url, null, dict);

        return www;
    }

    /// <summary>
    /// Sends a form-encoded POST, used by the two auth endpoints that take form fields rather than
    /// JSON.
    /// </summary>
    static WWW BuildWWWPostWithForm(string url, WWWForm form)
    {
        Dictionary<string, string> dict = form.headers;
        dict.Add("Accept", "application/json");

        WWW www = new WWW(url, form);

        return www;
    }

    /// <summary>
    /// On success, the whole response replaces the stored auth info and its accessToken is
    /// returned. On any WWW error, the callback gets an empty string and the stored auth info stays
    /// unchanged.
    /// </summary>
    IEnumerator _reauthWithToken(string refreshToken, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("refreshToken", refreshToken);
        WWW www = BuildWWWPostWithForm(CloudService.CSSettings.ReauthUrl, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            callback(string.Empty);
        }
        else
        {
            JSONNode json = ParseJson(www.text);
            PlayerPrefs.SetString(CSSettings.PPAuthInfoKey, json.ToString());
            callback(json["accessToken"]);
        }
    }

    /// <summary>
    /// Password grant. On success, it stores both the auth response and the email and password,
    /// then returns the access token. On failure it returns an empty string and stores nothing.
    /// </summary>
    IEnumerator _authWithPassword(string email, string password, Action<string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("password", password);
        form.AddField("grantType", "password");
        WWW www = BuildWWWPostWithForm(CloudService.CSSettings.AuthUrl, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            callback(string.Empty);
        }
        else
        {
            JSONNode jsonAuthInfo = ParseJson(www.text);

            JSONNode jsonStoredCreds = ParseJson("{}");
            jsonStoredCreds["email"] = email;
            jsonStoredCreds["password"] = password;

            PlayerPrefs.SetString(CloudService.CSSettings.PPAuthInfoKey, jsonAuthInfo.ToString());
            PlayerPrefs.SetString(CloudService.CSSettings.PPStoredCredsKey, jsonStoredCreds.ToString());
            callback(jsonAuthInfo["accessToken"]);
        }
    }

    /// <summary>
    /// Clears the backoff so the next non-required probe makes a request even while marked offline.
    /// </summary>
    public static void ResetOnlineCheck()
    {
        instance.nextOnlineCheck = DateTime.UtcNow;
    }

    IEnumerator _apiOnline(Action<bool> callback, bool onlineRequired)
    {
        // The probe runs when it is required, when currently online, or when offline and the
        // backoff has expired. Otherwise the cached flag is returned with no request. For example,
        // after a 10:00 timeout a non-required call at 10:02 gets false at once, and one at 10:05
        // probes again.
        if (onlineRequired || instance.isOnline || (!instance.isOnline && !onlineRequired
            && instance.nextOnlineCheck <= DateTime.UtcNow))
        {
            float timer = 0f;
            float timeOut = 5f;
            bool failed = false;

            WWW www = BuildWWWGet(CloudService.CSSettings.IsApiOnlineUrl, string.Empty, string.Empty);
            // Waits one frame per pass and gives up after about five seconds of summed
            // Time.deltaTime. Because that is scaled frame time, the limit stretches or shrinks
            // with Time.timeScale.
            while (!www.isDone)
            {
                if (timer > timeOut)
                {
                    failed = true;
                    break;
                }

                timer += Time.deltaTime;
                yield return null;
            }

            if (failed || !string.IsNullOrEmpty(www.error))
            {
                if (failed)
                {
                    Debug.Log("API Call timed out...assume offline");
                    www.Dispose();
                }
                else
                {
                    Debug.Log(www.error);
                }

                // A timeout or HTTP error marks the service offline and starts a five-minute
                // backoff.
                instance.isOnline = false;
                instance.nextOnlineCheck = DateTime.UtcNow.AddMinutes(5);

                callback(false);
                yield break;
            }
            else
            {
                // Only the exact body "APIUP" counts as online. Any other body reports false but
                // leaves isOnline and nextOnlineCheck as they were.
                if (www.text == "APIUP")
                {
                    Debug.Log("api is online");
                    instance.isOnline = true;
                    instance.nextOnlineCheck = DateTime.UtcNow;
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }

            yield return www;
        }
        else
        {
            callback(instance.isOnline);
        }
    }

    /// <summary>
    /// Tries the stored refresh token first, then falls back to the stored email and password.
    /// Callers treat an empty result as "not authenticated".
    /// </summary>
    IEnumerator _getAccessToken(Action<string> callback)
    {
        string jwt = string.Empty;

        //try reauth
        if (PlayerPrefs.HasKey(CSSettings.PPAuthInfoKey))
        {
            string json = PlayerPrefs.GetString(CSSettings.PPAuthInfoKey);
            JSONNode auth = ParseJson(json);
            string refreshToken = auth["refreshToken"];

            yield return StartCoroutine(_reauthWithToken(refreshToken, (token) =>
            {
                jwt = token;
            }));
        }

        //try auth
        if (string.IsNullOrEmpty(jwt))
        {
            if (PlayerPrefs.HasKey(CSSettings.PPStoredCredsKey))
            {
                JSONNode creds = ParseJson(PlayerPrefs.GetString(CSSettings.PPStoredCredsKey));
                JSONNode email = creds["email"];
                JSONNode password = creds["password"];

                yield return StartCoroutine(_authWithPassword(email, password, (token) =>
                {
                    jwt = token;
                }));
            }
        }

        // When both attempts fail, the cached profile and stored credentials are deleted and the
        // auth info is kept. After that, isLoggedIn reports false until the next login.
        if (string.IsNullOrEmpty(jwt))
        {
            PlayerPrefs.DeleteKey(CSSettings.PPPlayerProfileKey);
            PlayerPrefs.DeleteKey(CSSettings.PPStoredCredsKey);
            callback(string.Empty);
        }
        else
        {
            callback(jwt);
        }
    }

    /// <summary>
    /// Builds the default profile: an empty trooper number, a tape count stored as the string "0",
    /// empty custom actions, and the current UTC time, so the timestamp comparison in
    /// _getPlayerProfile has a value to parse.
    /// </summary>
    static JSONNode NewLocalProfile()
    {
        JSONNode p = ParseJson("{}");
        p["trooper_number"] = string.Empty;
        p["data_tape_count"] = "0";
        p["custom_actions"] = ParseJson("{}");
        p["timestamp"] = DateTime.UtcNow.ToString();

        return p;
    }

    /// <summary>
    /// Any exception from JSON.Parse becomes null, so callers that index the result must check for
    /// null first.
    /// </summary>
    static JSONNode ParseJson(string json)
    {
        JSONNode retVal = null;
        try
        {
            retVal = JSON.Parse(json);
        }
        catch (Exception)
        {
            retVal = null;
        }

        return retVal;
    }
    #endregion Private Methods
}
