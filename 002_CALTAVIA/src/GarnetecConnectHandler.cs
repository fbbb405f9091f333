/*
 * Wraps a token-based account web service behind one persistent singleton. Login, Signup, Forgot,
 * ResendConfirmationMail and ChangeEmail each build form fields and hand them to the coroutine
 * Request, which posts them and turns the HTTP status into either a parsed result or an Error. A
 * successful Login stores the email, access token and expiry time and then raises OnLogin.
 * DoSignup and DoWithSession attach a one-shot OnLogin handler before opening the login UI, so
 * whichever login succeeds first completes their callback. Awake keeps only the first instance;
 * any later copy destroys its own GameObject.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class GarnetecConnectHandler : MonoBehaviour {
	/// <summary>
	/// Prefixed to every endpoint path, so each request goes to BaseUrl + edge, for example BaseUrl
	/// + "/oauth/token".
	/// </summary>
	public string BaseUrl;
	public string ClientId;
	public string ClientSecret;

	public static GarnetecConnectHandler Instance { get; private set; }

    /// <summary>
    /// Email of the last successful login or of the last SetProfile call; DoWithSession passes it
    /// to the login dialog as a prefill.
    /// </summary>
    private string GarnetecUser;
	private string GarnetecToken;
	/// <summary>
	/// Absolute time on the Time.realtimeSinceStartup clock: a login sent at 100 s with expires_in
	/// 3600 stores 3700.
	/// </summary>
	private float GarnetecTokenExpires;

	/// <summary>
	/// The code is either taken from the server's error JSON or set by Request: 900 for no usable
	/// HTTP status, 901 when a success body fails to parse, 902 when an error body fails to parse.
	/// </summary>
	public class Error {
		public int code;
		public string error;
		public string error_description;

		public override string ToString() {
			return string.Format("[Error: code={0}, error={1}, error_description={2}]", code, error, error_description);
		}
	}

	public class LoginResult {
		public string token_type;
		public string access_token;
		public long expires_in;
	}

	public class ForgotResult {
		public long expires_in;
	}

	public class SignupResult {
		public string id;
	}

	public class StatusResult {
		public string status;
	}

	/// <summary>
	/// On failure Request passes default(T) with an Error; on a 2xx response the error is null.
	/// </summary>
	public delegate void ResultHandler<T>(T result, Error error);

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ResultHandler<LoginResult> OnLoginEvent;

	/// <summary>
	/// Raised from Login's completion on success and on failure alike, with the same arguments and
	/// before the caller's own handler runs.
	/// </summary>
	public event ResultHandler<LoginResult> OnLogin {
		add {
            OnLoginEvent += value;
		}
		remove {
            OnLoginEvent -= value;
		}
	}

	/// <summary>
	/// A second instance destroys its whole GameObject and returns before assigning, so Instance
	/// keeps pointing at the first one.
	/// </summary>
	void Awake() {
		if(Instance != null) {
			DisableLogging.Logger.LogWarning("GarnetecConnectHandler.Instance != null");
			Destroy(gameObject);
			return;
		}

		Instance = this;
	}

	void Start() {
		// Keeps the stored token and the session across scene loads.
		DontDestroyOnLoad(gameObject);
	}

    public bool IsLoggedIn() {
        // Both conditions are needed: a token that is set but past its expiry counts as logged
        // out.
        return GarnetecToken != null && Time.realtimeSinceStartup < GarnetecTokenExpires;
    }

    /// <summary>
    /// Only the email is stored; id is ignored, and passing null clears the login prefill.
    /// </summary>
    public void SetProfile(string id, string email) {
        GarnetecUser = email;
    }

    /// <summary>
    /// The invoked flag guarantees resultHandler runs once: with the token on the first successful
    /// OnLogin, or with null if the dialog reports a cancel first. Failed logins leave the handler
    /// subscribed so the user can retry.
    /// </summary>
    public void DoSignup(System.Action<string> resultHandler) {
        bool invoked = false;
        ResultHandler<LoginResult> handler = null;
        handler = (result, error) => {
            if(error == null && result != null && !invoked) {
                OnLogin -= handler;
                resultHandler(result.access_token);
                invoked = true;
            }
        };

        OnLogin += handler;

        // A close that is not a cancel does nothing here, because the success path has already
        // called back through OnLogin.
        UISelectLoginProvider.ShowSignup((cancelled) => {
            if(!invoked && cancelled) {
                OnLogin -= handler;
                resultHandler(null);
                invoked = true;
            }
        });
    }

    /// <summary>
    /// Returns the cached token synchronously when it is still valid; otherwise it follows the same
    /// one-shot pattern as DoSignup, with the login dialog prefilled.
    /// </summary>
    public void DoWithSession(bool reset, System.Action<string> resultHandler) {
        if(reset) {
            // Clearing the token makes IsLoggedIn false, which forces a fresh login even if the
            // old token has not expired.
            GarnetecToken = null;
        }

        if(IsLoggedIn()) {
            resultHandler(GarnetecToken);
            return;
        }

        bool invoked = false;
        ResultHandler<LoginResult> handler = null;
        handler = (result, error) => {
            if(error == null && result != null && !invoked) {
                OnLogin -= handler;
                resultHandler(result.access_token);
                invoked = true;
            }
        };

        OnLogin += handler;

        UISelectLoginProvider.ShowLogin(GarnetecUser, (cancelled) => {
            if(!invoked && cancelled) {
                OnLogin -= handler;
                resultHandler(null);
                invoked = true;
            }
        });
    }

    public void Login(string email, string password, ResultHandler<LoginResult> resultHandler) {
		// Captured before sending, so the expiry is measured from the request time and errs early
		// rather than late.
		float start = Time.realtimeSinceStartup;
		var edge = "/oauth/token";
		var args = new Dictionary<string, string>() {
			{ "grant_type", "password" },
            { "client_id", ClientId },
			{ "client_secret", ClientSecret },
			{ "username", email },
			{ "password", password }
		};

		StartCoroutine(Request(edge, args, null, (LoginResult result, Error error) => {
			if(result != null) {
				// State is updated before OnLogin fires, so subscribers that call IsLoggedIn
				// already see the new session.
				GarnetecUser = email;
                GarnetecToken = result.access_token;
				GarnetecTokenExpires = start + result.expires_in;
				DisableLogging.Logger.Log("GarnetecConnect: " + GarnetecUser + " expires:" + result.expires_in);
			}

            if(OnLoginEvent != null) {
                OnLoginEvent(result, error);
            }

            resultHandler(result, error);
        }));
	}

    public void Forgot(string email, string locale, ResultHandler<ForgotResult> resultHandler) {
        var edge = "/oauth/forgot";
        var args = new Dictionary<string, string>() {
            { "profile", "mafiaempire" },
            { "locale", locale },
            { "email", email }
        };

        StartCoroutine(Request(edge, args, null, resultHandler));
    }

    /// <summary>
    /// Creates the account and then logs in with the same credentials, so the caller receives a
    /// LoginResult with a token; the SignupResult id is discarded.
    /// </summary>
    public void Signup(string email, string password, string locale, ResultHandler<LoginResult> resultHandler) {
		var edge = "/oauth/create";
		var args = new Dictionary<string, string>() {
			{ "email", email },
            { "password", password },
			{ "locale", locale }
		};

		StartCoroutine(Request(edge, args, null, (SignupResult result, Error error) => {
			if(result != null) {
				Login(email, password, resultHandler);
            }else{
                // A failed create never reaches Login, so OnLogin is not raised in this case.
                resultHandler(null, error);
            }
        }));
    }

    [ContextMenu("TestResend")]
    public void TestResend() {
        ResendConfirmationMail(GarnetecToken, (result, error) => {
            DisableLogging.Logger.Log("result: " + result + " Error:" + error);
        });
    }

    public void ResendConfirmationMail(string sessionToken, ResultHandler<StatusResult> resultHandler) {
		var edge = "/oauth/resend";
		// Sends no form fields; the request is identified only by the bearer token.
		var args = new Dictionary<string, string>() {
		};

        StartCoroutine(Request(edge, args, sessionToken, resultHandler));
    }

    public void ChangeEmail(string sessionToken, string newEmail, string locale, ResultHandler<StatusResult> resultHandler) {
		var edge = "/oauth/change";
		var args = new Dictionary<string, string>() {
			{ "email", newEmail },
			{ "locale", locale }
		};

        StartCoroutine(Request(edge, args, sessionToken, resultHandler));
    }

	/// <summary>
	/// Status codes outside 100–599, including 0 when no response arrived, become error 900. A 2xx
	/// body is parsed as T. Any other status is parsed as the server's Error JSON.
	/// </summary>
	private IEnumerator Request<T>(string edge, Dictionary<string,string> args, string token, ResultHandler<T> resultHandler) {
		var request = UnityWebRequest.Post(BaseUrl + edge, args);
		// With both flags set, the Dispose at the end also releases the upload and download
		// handlers.
		request.disposeDownloadHandlerOnDispose = true;
		request.disposeUploadHandlerOnDispose = true;

		// set locale for error messages and confirmation mails.
		string locale = I2.Loc.LocalizationManager.CurrentLanguageCode;
		if(string.IsNullOrEmpty(locale)) {
			// An empty language code falls back to "en"; any other code is lowercased, so "DE" is
			// sent as "de".
			locale = "en";
		}else{
			locale = locale.ToLower();
		}
        request.SetRequestHeader("Accept-Language", locale);

        // A null token means the endpoint is called without authentication, as Login, Signup and
        // Forgot do.
        if (token != null) {
			request.SetRequestHeader("Authorization", "Bearer " + token);
		}

		DisableLogging.Logger.Log("Sending to " + edge);

		yield return request.Send();

		DisableLogging.Logger.Log(request.responseCode + " response");

		// With a null handler the request is still sent and disposed, but its outcome is ignored.
		if(resultHandler != null) {
			if(request.responseCode < 100 || request.responseCode >= 600) {
				resultHandler(default(T), new Error() {
					code = 900,
					error = "request_error",
					error_description = request.error
				});
			}else if(request.responseCode >= 200 && request.responseCode < 300) {
				try {
					resultHandler(JsonConvert.DeserializeObject<T>(request.downloadHandler.text), null);
				} catch(Exception exception) {
					resultHandler(default(T), new Error() {
						code = 901,
						error = "parse_exception",
						error_description = exception.Message
					});
				}
			}else{
				try {
					// A body such as "null" deserializes to null, so the ?? fallback still
					// supplies a 902 Error carrying request.error.
					resultHandler(default(T), JsonConvert.DeserializeObject<Error>(request.downloadHandler.text) ?? new Error() {
						code = 902,
						error = "error_parse_exception",
						error_description = request.error
					});
				}catch(Exception exception) {
					resultHandler(default(T), new Error() {
						code = 902,
						error = "error_parse_exception",
						error_description = exception.Message
					});
				}
			}
		}

		request.Dispose();
	}
}
