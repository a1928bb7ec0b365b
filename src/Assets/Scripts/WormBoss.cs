/*
 * An empty component that WormScene holds as its boss.
 */
using UnityEngine;

public class WormBoss : MonoBehaviour
{
}
