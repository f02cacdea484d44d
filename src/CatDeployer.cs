/*
 * Each frame, watches for a fresh press of the C key and spawns one catPrefab instance at a fixed
 * pose.
 */
using UnityEngine;

public class CatDeployer : MonoBehaviour
{
    [SerializeField] private string Press_C_to_spawn_cat;
    public GameObject catPrefab;

    // Update is called once per frame
    void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.C))
        {

            Debug.Log("Cat");

            // The spawn point is world position (118, 0, 10), turned -45 degrees about the
            // vertical axis.
            Instantiate(catPrefab, new Vector3(118, 0, 10), Quaternion.AngleAxis(-45, Vector3.up));


        }
    }
}
