/*
 * Empty component that serves only as a marker on a game object.
 */
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
	public class ShopSubsetBehaviour : MonoBehaviour
	{
	}
}
