/*
 * Base for result widgets, each of which refreshes itself through an UpdateResult override.
 */
using UnityEngine;

public abstract class ResultItem : MonoBehaviour {
	abstract public void UpdateResult();
}
