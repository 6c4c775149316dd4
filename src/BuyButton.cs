/*
 * An empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;
using PaymentPlayStore;

public class BuyButton : MonoBehaviour {
}
