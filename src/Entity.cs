/*
 * Base class whose overridable ChangeSortingOrder does nothing by default.
 */
using UnityEngine;

public class Entity : MonoBehaviour {
    public virtual void ChangeSortingOrder(int sortingOrder) {

    } 
}
