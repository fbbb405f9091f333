/*
 * Resolves Resources paths relative to a per-game folder, so Load("X") reads
 * "Games/<CurrentGameId>/X".
 */
using UnityEngine;

public static class GameResources {

  public static string GameResourcePathPrefix {
    get {
      return "Games/" + ClientPlatform.CurrentGameId + "/";
    }
  }

  public static T Load<T>(string path) where T : Object {
    return Resources.Load<T>(GameResourcePathPrefix + path);
  }

  public static Object Load(string path) {
    return Resources.Load(GameResourcePathPrefix + path);
  }
}
