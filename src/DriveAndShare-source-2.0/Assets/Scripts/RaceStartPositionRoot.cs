/*
 * Treats its children as ordered start slots: opponents from the race config take slots 0 upward,
 * and the player takes the slot right after them. In the editor outside play mode it renames the
 * children Pos0, Pos1 and so on to match their order, and its gizmos colour the slots the same way
 * the spawn methods fill them. Each spawn copies the slot's position and rotation and is parented
 * under compeditorRoot, or under this object's parent if that is unset.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class RaceStartPositionRoot : MonoBehaviour {
    public RaceConfigPrefab raceConfig;
    public GameObject playerDataPrefab;

    public Transform compeditorRoot;
    
    public void Update() {
        // Renaming runs only in the editor while not playing, which ExecuteInEditMode makes
        // possible.
        if (!Application.isEditor || Application.isPlaying) return;
        
        for(int i = 0; i < transform.GetChildCount(); i++) {
            string name = "Pos" + i;
            
            if (transform.GetChild(i).gameObject.name != name) {
                transform.GetChild(i).gameObject.name = "Pos" + i;
            }
        }
    }

    public GameObject SpawnPlayer() {
        if (transform.GetChildCount() == 0) return null;
        
        GameObject spawn = null;
        
        // The player slot is the opponent count capped at the last child. For example, 3 opponents
        // and 6 children give slot 3, while 8 opponents and 6 children give slot 5. With no
        // config, the player uses slot 0.
        int index = (raceConfig != null) ? Mathf.Min(raceConfig.opponentPrefabs.Count, transform.GetChildCount() - 1) : 0;
        Transform spawnPoint = transform.GetChild(index);
                
        if (playerDataPrefab != null) {
            spawn = Spawn(playerDataPrefab, spawnPoint);
        }
        
        return spawn;
    }

    public GameObject[] SpawnOpponents() {
        List<GameObject> spawns = new List<GameObject>();
        int index = 0;

        if (raceConfig != null && transform.GetChildCount() > 0) {
            // Stops one short of the last child, so the final slot is always left for the player.
            // With 8 opponents and 6 children, opponents 0 to 4 spawn and the rest are skipped.
            // Null prefabs leave their slot empty.
            for (; index < Mathf.Min(raceConfig.opponentPrefabs.Count, transform.GetChildCount() - 1); index++) {
                Transform spawnPoint = transform.GetChild(index);
                GameObject prefab = raceConfig.opponentPrefabs[index];

                if (prefab == null) continue;

                spawns.Add(Spawn(prefab, spawnPoint));
            }
        }

        return spawns.ToArray();
    }

    public void OnDrawGizmos() {
        if (transform.GetChildCount() == 0) return;
        
        int index = 0;
        
        if (raceConfig != null) {
            for (; index < Mathf.Min(raceConfig.opponentPrefabs.Count, transform.GetChildCount() - 1); index++) {
                Color color;

                // Black marks a null opponent entry and blue marks an assigned one.
                if (raceConfig.opponentPrefabs[index] == null) {
                    color = Color.black;
                }
                else {
                    color = Color.blue;
                }
                
                OnDrawGizmos_Cube(color, transform.GetChild(index).localToWorldMatrix);
            }
        }
        
        // Green marks the player slot, which is the index where the opponent loop stopped.
        if (playerDataPrefab != null) {
            OnDrawGizmos_Cube(Color.green, transform.GetChild(index).localToWorldMatrix);
        }
        // The player slot is skipped even when no player prefab is set. Any remaining children are
        // unused slots and are drawn black.
        index++;

        for (; index < transform.GetChildCount(); index++) {
            OnDrawGizmos_Cube(Color.black, transform.GetChild(index).localToWorldMatrix);
        }
    }
    
    private static void OnDrawGizmos_Cube(Color color, Matrix4x4 matrix) {
        Gizmos.color = color;
        Gizmos.matrix = matrix;
        // Each slot is drawn as a 5-unit wire cube in the child's local space.
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 5.0f);
    }
    
    private GameObject Spawn(GameObject prefab, Transform spawnPoint) {
        GameObject spawn = (GameObject)GameObject.Instantiate(prefab);
        spawn.transform.parent = (compeditorRoot != null) ? compeditorRoot : transform.parent;

        spawn.name = prefab.name;

        spawn.transform.position = spawnPoint.position;
        spawn.transform.rotation = spawnPoint.rotation;
        
        return spawn;
    }

}
