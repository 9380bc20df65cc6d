/*
 * Gives the iOS WebM movie type StandaloneMovie's behaviour unchanged.
 */
using UnityEngine;


public class IOSWebmMovie : StandaloneMovie
{
}
