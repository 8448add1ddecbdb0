/*
 * Singleton, set in Awake, that hands out positions around the player or an objective from four
 * slot lists. A slot stays taken until ReturnTarget frees it, so no two callers share a slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager instance;

    public GameObject PlayerObject;
    public GameObject ObjectiveObject;

    public List<Transform> FrontTargets = new List<Transform>();
    public List<Transform> BackTargets = new List<Transform>();
    public List<Transform> RangedTargets = new List<Transform>();
    public List<Transform> ObjectiveTargets = new List<Transform>();

    private HashSet<Transform> takenTargets = new HashSet<Transform>();

    void Awake() { instance = this; }

    public Transform GetFrontTarget(Transform current) { return GetTarget(FrontTargets, current); }
    public Transform GetBackTarget(Transform current) { return GetTarget(BackTargets, current); }
    public Transform GetRangedTarget(Transform current) { return GetTarget(RangedTargets, current); }
    public Transform GetObjectiveTarget(Transform current) { return GetTarget(ObjectiveTargets, current); }

    public void ReturnTarget(Transform slot)
    {
        if (slot != null)
            takenTargets.Remove(slot);
    }

    /// <summary>
    /// A caller that already holds a slot gets that same slot back. Otherwise it gets the first
    /// free, non-null slot in list order, or null when all are taken. A transform listed twice is
    /// still handed out only once, because the taken set tracks transforms.
    /// </summary>
    private Transform GetTarget(List<Transform> slots, Transform current)
    {
        if (current != null)
            return current;
        foreach (Transform slot in slots)
        {
            if (slot != null && !takenTargets.Contains(slot))
            {
                takenTargets.Add(slot);
                return slot;
            }
        }
        return null;
    }
}
