/*
 * Keeps every registered SaveableObject and saves them all when the app loses focus, pauses or
 * quits.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveManager : SingletonBehaviour<SaveManager> {

    List<SaveableObject> managedObjects;

    /// <summary>
    /// Loads each object once when it registers, and a second registration of the same object is
    /// ignored. If ERASE_DATA_0N_START is set, every registration wipes all PlayerPrefs before that
    /// object loads.
    /// </summary>
    public void RegisterObject(SaveableObject objectToManage) {

        if (GameManager.Instance.ERASE_DATA_0N_START) {
            PlayerPrefs.DeleteAll();
        }

        if (managedObjects == null) {
            managedObjects = new List<SaveableObject>();
        }

        if (managedObjects.Contains(objectToManage)) {
            return;
        }

        managedObjects.Add(objectToManage);
        objectToManage.Load();
    }

    void OnApplicationFocus(bool isInFocus) {
        if (!isInFocus) {
            SaveAll();
        }
    }

    void OnApplicationPause(bool isPaused) {
        if (isPaused) {
            SaveAll();
        }
    }

    void OnApplicationQuit() {
        SaveAll();
    }

    void SaveAll() {
        if (managedObjects == null) {
            return;
        }
        foreach (SaveableObject obj in managedObjects) {
            obj.Save();
        }
    }

}
