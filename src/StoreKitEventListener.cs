/*
 * Empty component that declares no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class StoreKitEventListener : MonoBehaviour
{

}
