using Photon.Pun;

/// <summary>
/// Lets a player take network ownership of this object, e.g. the driver of a car.
/// </summary>
public class OwnershipTransfer : MonoBehaviourPun
{
    public void TakeOwner()
    {
        photonView.RequestOwnership();
    }
}
