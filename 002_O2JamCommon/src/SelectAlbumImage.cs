/*
 * Component type deriving from UnityBehaviour, with no members of its own.
 */
using UnityEngine;

public class SelectAlbumImage : UnityBehaviour
{
}
