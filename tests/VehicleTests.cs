/*
 * Checks the car as driver and passenger through the EnterCar helper, and separately checks the
 * wheel-collider vehicle's inputs. Entering parents the player to the seat and either gives the
 * driver the car's ownership and controller or lets a passenger ride along. Getting out picks an
 * exit point and hands the car back to kinematic, uncontrolled rest.
 */
using Photon.Pun;
using UnityEngine;
using Xunit;

public class VehicleTests
{
    static void EnterCar()
    {
        Play.Join();
        // The player walks to about four units from the car before aiming at it and pressing E.
        Play.WalkTo(Play.Find("Car").transform.position, 4);
        Play.Aim("Car");
        Play.Run("key E", "wait");
    }

    [Fact]
    public void DriverTakesTheCarDrivesAndGetsOutAtTheFirstFreeExit()
    {
        EnterCar();
        var car = Play.Find("Car");
        var carCam = Play.Get<ArabaKameraKontrol>(Play.Player + "/CamRoot/CamParent");
        Assert.Equal(Play.Find("Car/Seat").transform, Play.Body.parent);
        Assert.Equal(State.inCar, Play.Me.state);
        Assert.True(car.GetComponent<AVC.ArcadeVehicleController>().enabled);
        // The driver takes Photon ownership of the car, and its rigidbody stops being kinematic so
        // physics can move it.
        Assert.Equal(PhotonNetwork.LocalPlayer.ActorNumber, car.GetComponent<PhotonView>().OwnerActorNr);
        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
        Assert.False(Play.Find(Play.Player + "/Model").activeSelf);
        Assert.True(carCam.enabled);
        Assert.Equal(car.transform, carCam.car);
        // The car camera starts behind and above the car, 2.5 up and 5.5 back.
        Assert.Equal(car.transform.position + new Vector3(0, 2.5f, -5.5f), carCam.transform.position);

        Play.Run("key W 25");
        Assert.Equal(12, car.transform.position.z, 1);
        Play.Run("key E", "wait 30");
        Assert.Null(Play.Body.parent);
        // With nothing in the way, the first exit is used, which puts the player at x 6 beside the
        // car at z 12.
        Assert.Equal(new Vector3(6, 0, 12), Play.Body.position);
        Assert.Equal(State.idle, Play.Me.state);
        Assert.False(carCam.enabled);
        Assert.Equal(new Vector3(0, 1.3f, 0), carCam.transform.localPosition);
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        Assert.False(car.GetComponent<AVC.ArcadeVehicleController>().enabled);
        Assert.True(Play.Find(Play.Player + "/Model").activeSelf);
    }

    [Fact]
    public void ExitSkipsAnOccupiedExit()
    {
        EnterCar();
        // Moving the box onto the left exit marks it as taken, so the player leaves by the right
        // exit.
        Play.Find("Box").transform.position = Play.Find("Car/ExitLeft").transform.position;
        Play.Run("wait", "key E", "wait 30");
        Assert.Equal(Play.Find("Car/ExitRight").transform.position.x, Play.Body.position.x, 2);
    }

    [Fact]
    public void PassengerRidesAlongWithoutTheWheelAndGetsOut()
    {
        Play.Join();
        // With the box put on the seat first, entering makes the player a passenger, who gets
        // neither the controller nor ownership.
        Play.Get<NetworkCare>("NetworkCare").PickObj(Play.Find("Car/Seat"), Play.Find("Box"), false);
        Play.WalkTo(Play.Find("Car").transform.position, 4);
        Play.Aim("Car");
        Play.Run("key E", "wait");
        Assert.Equal(State.inCar, Play.Me.state);
        Assert.Equal(Play.Find("Car/Seat").transform, Play.Body.parent);
        Assert.False(Play.Get<AVC.ArcadeVehicleController>("Car").enabled);
        Assert.Equal(0, Play.Get<PhotonView>("Car").OwnerActorNr);
        Play.Run("key E", "wait 30");
        Assert.Equal(State.idle, Play.Me.state);
        Assert.Null(Play.Body.parent);
        Assert.Equal(Play.Find("Car/ExitLeft").transform.position.x, Play.Body.position.x, 2);
    }

    [Fact]
    public void OwnerInputTurnsIntoTorqueBrakesAndSteering()
    {
        Play.Join();
        Play.Run("hold W", "hold A", "hold Space", "wait");
        var wheel = Play.Get<WheelCollider>("WheelCar/frontLeftWheel");
        // W gives 400 motor torque, Space gives 1000 brake torque on front and rear wheels alike,
        // and A steers to -30.
        Assert.Equal(400, wheel.motorTorque);
        Assert.Equal(1000, wheel.brakeTorque);
        Assert.Equal(-30, wheel.steerAngle);
        Assert.Equal(1000, Play.Get<WheelCollider>("WheelCar/rearRightWheel").brakeTorque);
        // The wheel mesh follows the steer angle: -30 degrees reads as a yaw of 330.
        Assert.Equal(330, Play.Find("WheelCar/frontLeftWheelMesh").transform.eulerAngles.y, 2);
        Play.Run("release W", "release A", "release Space", "wait");
        Assert.Equal(0, wheel.motorTorque);
        Assert.Equal(0, wheel.brakeTorque);
        Assert.Equal(0, Play.Find("WheelCar/frontLeftWheelMesh").transform.eulerAngles.y, 2);
    }
}
