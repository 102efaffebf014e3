/*
 * Checks the lobby and room setup in Photon: the room name, player count, visibility and nickname
 * taken from the lobby fields, the defaults used when a field is empty or unusable, the spawned
 * avatar, and the reset after a master client switch.
 */
using System;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void EnteringARoomSpawnsTheChosenAvatarAtTheSpawnPoint()
    {
        Play.Start();
        Assert.True(Play.Find("LobbyPanel").activeInHierarchy);
        // RoomVisible and RoomCanEnter off map to a hidden room that cannot be joined, as the
        // asserts on IsVisible and IsOpen show.
        Play.Run("set PlayerName text Ayse", "set RoomName text Oda", "set MaxPlayer text 6", "set RoomVisible isOn false", "set RoomCanEnter isOn false",
            "click NetworkManager EnterRoomForButton");
        Assert.Equal("Oda", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(6, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.False(PhotonNetwork.CurrentRoom.IsVisible);
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.Equal("Ayse", PhotonNetwork.NickName);
        Assert.False(Play.Find("LobbyPanel").activeSelf);
        Assert.False(Play.Find("LobbyCamera").activeSelf);
        Assert.Equal(Play.Find("SpawnPoint").transform.position, Play.Body.position);
        Assert.True(Play.Find(Play.Player + "/_AllManager").activeSelf);
    }

    [Fact]
    public void EmptyFieldsTakeFourPlayersRoomMAndARandomName()
    {
        Play.Join();
        Assert.Equal("m", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(4, PhotonNetwork.CurrentRoom.MaxPlayers);
        // An empty name field falls back to a random number from 0 to 999 as the nickname.
        Assert.InRange(float.Parse(PhotonNetwork.NickName), 0, 999);
    }

    [Fact]
    public void UnusablePlayerCountTakesFourPlayers()
    {
        Play.Start();
        // Both "abc" and 300 fall back to four players, so the count must parse and stay within
        // the allowed range.
        Play.Run("set MaxPlayer text abc", "click NetworkManager EnterRoomForButton");
        Assert.Equal(4, PhotonNetwork.CurrentRoom.MaxPlayers);
        Play.Start();
        Play.Run("set MaxPlayer text 300", "click NetworkManager EnterRoomForButton");
        Assert.Equal(4, PhotonNetwork.CurrentRoom.MaxPlayers);
    }

    [Fact]
    public void MaleChoiceSpawnsTheMaleAvatar()
    {
        Play.Start();
        // At type 0, GetGander true also switches gender, since with two genders either step
        // toggles it, so the male avatar spawns.
        Play.Run("click PlayerData GetGander true", "click NetworkManager EnterRoomForButton");
        Assert.True(Play.Find("MaleCapsule(Clone)").activeSelf);
    }

    [Fact]
    public void NewMasterClientLeavesTheRoomAndReloadsTheScene()
    {
        Play.Join();
        var manager = Play.Get<NetworkManager>("NetworkManager");
        // Calling the callback directly makes the local player the new master, which leaves the
        // room and frees the cursor.
        manager.OnMasterClientSwitched(PhotonNetwork.LocalPlayer);
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.True(Play.Find("LobbyPanel").activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        // The reload completes after one frame: the old manager is destroyed, the avatar is gone
        // so Find throws, and a new NetworkManager exists.
        Engine.Step();
        Assert.True(manager == null);
        Assert.Throws<ArgumentException>(() => Play.Find(Play.Player));
        Assert.True(Play.Find("NetworkManager").activeSelf);
    }
}
