/*
 * An empty component that WitchScene holds as its boss.
 */
using UnityEngine;

public class WitchBoss : MonoBehaviour
{
}
