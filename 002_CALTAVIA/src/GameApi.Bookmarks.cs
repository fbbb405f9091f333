/*
 * Adds bookmark events, the requests that add or remove a map bookmark, and a dictionary of
 * bookmarks keyed by id. The request methods only send to the server; this code neither raises the
 * events nor changes the dictionary.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using DisableLogging;

public partial class GameApi : UnityEngine.MonoBehaviour {

    //---------------------------------------------------------------------------
    //  MESSAGE/FEATURE: Bookmarks
    //---------------------------------------------------------------------------

	public event         BookmarkAddedHandler OnBookmarkAdded;

	public event         BookmarkRemovedHandler OnBookmarkRemoved;

	/// <summary>
	/// Sends the name, coordinates and world id as they are and returns the request from
	/// Client.Send.
	/// </summary>
	public CALTAVIA.Network.Requests.AddBookmark     AddBookmark               (string name, int x, int y, int worldId) {
		return Client.Send(new CALTAVIA.Network.Requests.AddBookmark(name, x, y, worldId));
	}

	public CALTAVIA.Network.Requests.RemoveBookmark  RemoveBookmark            (long id) {
		return Client.Send(new CALTAVIA.Network.Requests.RemoveBookmark(id));
	}

	public Dictionary <long, PlayerBookmark> Bookmarks        { get; private set; }
}
