/*
 * Connects to Photon on startup, shows the lobby UI once connected to the master server, and joins
 * or creates a room from the lobby form's values. After joining, it hides the lobby, sets the
 * nickname and spawns a networked player capsule chosen by PlayerData.gender at a random spawn
 * point. If the local player becomes the new master client, it leaves the room and reloads scene
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

   

public class NetworkManager : MonoBehaviourPunCallbacks
{
    public TMP_InputField playerName;
    public TMP_InputField roomName;
    public TMP_InputField maxPlayer;
    public Toggle roomVisible;
    public Toggle roomCanEnter;
    public Transform[] spawnPoints;
    public GameObject lobbyCam;
    public GameObject lobbyPanel;
    public GameObject canvas;
    private PlayerData playerData;
    void Awake()
    {
        PhotonNetwork.ConnectUsingSettings();
        // A PlayerData object must be in the scene because OnJoinedRoom reads its gender.
        playerData = FindAnyObjectByType<PlayerData>();
        // Both rates are per second: 20 network sends and 20 serialization passes.
        PhotonNetwork.SendRate = 20;
        PhotonNetwork.SerializationRate = 20;
       
       
    }

    public override void OnConnectedToMaster()
    {
        
        base.OnConnectedToMaster();
        PhotonNetwork.JoinLobby();
        canvas.SetActive(true);
        lobbyPanel.SetActive(true);

       
    }

    public override void OnJoinedRoom()
    {
        lobbyCam.SetActive(false);
        lobbyPanel.SetActive(false);
        PhotonNetwork.NickName = playerName.text;
        base.OnJoinedRoom();
        // The int overload of Random.Range excludes the maximum, so the index falls in 0 to
        // Length-1; spawnPoints must hold at least one entry.
        var rand = Random.Range(0, spawnPoints.Length);
        // A gender of 0 spawns "WomenCapsule" and any other value spawns "MaleCapsule"; both names
        // are loaded as Resources prefabs.
        if(playerData.gender == 0)
        {
            PhotonNetwork.Instantiate("WomenCapsule", spawnPoints[rand].position, transform.rotation);
        }
        else
        {
            PhotonNetwork.Instantiate("MaleCapsule" , spawnPoints[rand].position, transform.rotation);
        }
        
        print("odayaGirdi" + "+" + PhotonNetwork.CurrentRoom.Name + "+" + PhotonNetwork.NickName);
        

    }

    public void EnterRoomForButton()
    {
        // Any text that is not a byte from 0 to 255 is replaced: "300" or "abc" becomes "4". This
        // ensures that int.Parse below always succeeds.
        if (!byte.TryParse(maxPlayer.text, out _))
        {
            maxPlayer.text = "4";
        }
        if(playerName.text == "")
        {
            // An empty name becomes a random float from 0 to 999 turned into a string, such as
            // "512.3478".
            playerName.text = Random.Range(0f, 999f).ToString();
        }
        var options = new RoomOptions
        {
            MaxPlayers = (byte)int.Parse(maxPlayer.text),
            IsVisible = roomVisible.isOn,
            IsOpen = roomCanEnter.isOn
        };
        OnJoinedLobby();
        if(roomName.text == "")
        {
            // An empty room name falls back to "m", so every unnamed request joins the same room.
            roomName.text = "m";
        }
        PhotonNetwork.JoinOrCreateRoom(roomName.text , options, TypedLobby.Default);

    }

    

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        Debug.Log("Master client changed to: " + newMasterClient.NickName);

        // Check if the local player is the new master client
        if (newMasterClient.ActorNumber == PhotonNetwork.LocalPlayer.ActorNumber)
        {
            LeaveRoomForAllPlayers();
        }

       
    }
    private void LeaveRoomForAllPlayers()
    {
        

        PhotonNetwork.LeaveRoom(true);

        lobbyPanel.SetActive(true);


        // Reset lock state and cursor visibility
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // Log the event
        Debug.Log("Left the room for all players.");
        // Scene index 0 is loaded after leaving, resetting the local scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    
}
