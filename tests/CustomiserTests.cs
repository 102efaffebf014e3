/*
 * Checks the character customiser. changeType moves between part types, GetGander steps the value
 * of the selected part, and the colour picker tints the selected part. The tests then restart with
 * the same data folder to show that the choices are saved, and they enter a room to show that the
 * spawned avatar wears those choices.
 */
using UnityEngine;
using Xunit;

public class CustomiserTests
{
    static PlayerData Data => Play.Get<PlayerData>("PlayerData");

    [Fact]
    public void PartColourGoesLiveAndDragSavesTheChoicesForTheNextStart()
    {
        var data = Play.NewData();
        Play.Start(data);
        // The 20-frame wait gives the customiser camera time to reach its hair position, which the
        // test checks next.
        Play.Run("click PlayerData changeType true", "wait 20");
        Assert.Equal("Hair", Data.partName.text);
        Assert.Equal(new Vector3(50.71f, 1.08f, -16.36f), Play.Find("CustomiserCamera").transform.position);
        // After the picker is set, GetGander true takes the hair index from 0 to 1; the label
        // shows "2" because the display counts from one.
        Play.Run("click PlayerData GetGander true", "set ColorPicker color 1,0,0", "wait");
        Assert.Equal(1, Data.hairValue);
        Assert.Equal("2", Data.typeName.text);
        Assert.True(Play.Find("WomenHair1").activeSelf);
        Assert.False(Play.Find("WomenHair0").activeSelf);
        Assert.Equal(new Color(1, 0, 0), Data.hair.color);

        // Dragging with the right mouse button held spins the preview model, and releasing the
        // button saves the choices, which the restart below reads back.
        Play.Run("hold Mouse1", "axis \"Mouse X\" 10 5", "release Mouse1");
        Assert.Equal(5, Play.Find("PreviewModel").transform.eulerAngles.y, 3);

        // The restart reuses the same data folder, so the hair index and colour come back from the
        // save.
        Play.Start(data);
        Assert.Equal(1, Data.hairValue);
        Assert.Equal(new Color(1, 0, 0), Data.hair.color);
        Assert.True(Play.Find("WomenHair1").activeSelf);
    }

    [Fact]
    public void PartsHairAndShirtsWrapAround()
    {
        Play.Start();
        // Going back from type 0 wraps to 4, so there are five part types, and going forward from
        // 4 wraps to 0.
        Play.Run("click PlayerData changeType false");
        Assert.Equal(4, Data.typeValue);
        Play.Run("click PlayerData changeType true");
        Assert.Equal(0, Data.typeValue);
        // At type 0, GetGander switches gender: false takes it to 1, which shows the male mesh.
        Play.Run("click PlayerData GetGander false");
        Assert.Equal(1, Data.gender);
        Assert.True(Play.Find("MaleMesh").activeSelf);
        Assert.False(Play.Find("WomenMesh").activeSelf);
        // Stepping back from hair 0 wraps to 2 (three hairs), and stepping forward from 2 wraps to
        // 0.
        Play.Run("click PlayerData changeType true", "click PlayerData GetGander false");
        Assert.Equal(2, Data.hairValue);
        Play.Run("click PlayerData GetGander true");
        Assert.Equal(0, Data.hairValue);
        Play.Run("click PlayerData changeType true", "click PlayerData GetGander false");
        Assert.Equal(1, Data.shirtsValue);
        Assert.True(Play.Find("MaleShirt1").activeSelf);
        Assert.False(Play.Find("MaleShirt0").activeSelf);
        // Going back twice returns to type 0, and switching gender back keeps shirt index 1, so
        // the women's shirt 1 is the one shown.
        Play.Run("click PlayerData changeType false", "click PlayerData changeType false", "click PlayerData GetGander true");
        Assert.True(Play.Find("WomenShirt1").activeSelf);
        Assert.False(Play.Find("WomenShirt0").activeSelf);
    }

    [Fact]
    public void MissingSaveKeepsTheSceneColoursAndASavedSkinColourComesBack()
    {
        var data = Play.NewData();
        Play.Start(data);
        // With no save in a new folder, the body keeps the scene's own colour and hair index 0.
        Assert.Equal(new Color(0.9f, 0.7f, 0.6f), Data.body.color);
        Assert.Equal(0, Data.hairValue);
        // At type 0 the picker tints the body, and a Mouse1 press and release saves the colour for
        // the restart.
        Play.Run("set ColorPicker color 0.5,0.4,0.3", "key Mouse1");
        Play.Start(data);
        Assert.Equal(new Color(0.5f, 0.4f, 0.3f), Data.body.color);
        Assert.Equal(new Color(0.5f, 0.4f, 0.3f), Data.bodyColor);
    }

    [Fact]
    public void SpawnedAvatarWearsTheChosenHairShirtAndColours()
    {
        Play.Start();
        // The chain selects hair 2 by wrapping backward, tints it red, and then selects shirt 1
        // before entering the room.
        Play.Run("click PlayerData changeType true", "click PlayerData GetGander false", "set ColorPicker color 1,0,0",
            "click PlayerData changeType true", "click PlayerData GetGander true", "click NetworkManager EnterRoomForButton", "wait");
        string model = Play.Player + "/Model/";
        Assert.True(Play.Find(model + "Hair2").activeSelf);
        Assert.False(Play.Find(model + "Hair0").activeSelf);
        Assert.True(Play.Find(model + "Shirt1").activeSelf);
        Assert.False(Play.Find(model + "Shirt0").activeSelf);
        var hair = Play.Get<SkinnedMeshRenderer>(model + "Hair2").materials;
        Assert.Equal(new Color(1, 0, 0), hair[0].color);
        // The hair's second material keeps the default skin colour, so only its first material
        // takes the hair colour.
        Assert.Equal(new Color(0.9f, 0.7f, 0.6f), hair[1].color);
        Assert.Equal(new Color(0.2f, 0.2f, 0.3f), Play.Get<SkinnedMeshRenderer>(model + "PantsAndShoes").materials[0].color);
    }

    [Fact]
    public void PickerColourGoesToTheExampleMaterial()
    {
        Play.Start();
        Play.Run("set ColorPicker color 0,1,0");
        Assert.Equal(new Color(0, 1, 0), Play.Get<FCP_ExampleScript>("ColorPicker").material.color);
    }
}
