/*
 * Declares a MonoBehaviour component with no members of its own.
 */
using DG.Tweening;
using UnityEngine;

public class VoiceGenerator: MonoBehaviour
{
}
