/*
 * Callback signature that receives a player's new destination as a Vector2.
 */
using UnityEngine;
using System.Xml.Serialization;

public delegate void OnPlayerChangeDestinationHandler (Vector2 position);
