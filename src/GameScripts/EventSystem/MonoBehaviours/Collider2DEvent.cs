/*
 * A serializable UnityEvent that carries a Collider2D to listeners set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Collider2DEvent : UnityEvent<Collider2D> { }
