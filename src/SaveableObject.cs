/*
 * Base for stored data: the constructor registers the object, which loads it at once.
 */
using UnityEngine;

public abstract class SaveableObject {

    public abstract void Save();
    public abstract void Load();

    public SaveableObject() {
        SaveManager.Instance.RegisterObject(this);
    }
}
