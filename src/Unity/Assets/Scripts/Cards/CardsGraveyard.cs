/*
 * A marker component. Its transform is where used cards fly to and are parented.
 */
using UnityEngine;

namespace SlayTheEmpire
{
    public class CardsGraveyard : MonoBehaviour
    {
    }
}
