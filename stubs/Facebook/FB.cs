// Stand-in for the Facebook SDK (Facebook.Unity): initialising succeeds at once; login answers at once with an
// error result, as there is no Facebook app or account here.
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Imitates the Facebook.Unity calls the game makes, with every callback running inside the
    /// call.
    /// </summary>
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Ignores onHideUnity, which the real SDK calls as its overlays show and hide.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (callback != null) callback(new LoginResult());
        }

        private class LoginResult : ILoginResult
        {
            public string Error { get { return "Facebook login is not available"; } }

            public AccessToken AccessToken { get { return null; } }
        }
    }
}
