/*
 * Spawns bands of cloud instances at a fixed altitude along the z axis, and adds another band when
 * the given position comes within 1000 units of the last cloud. Clouds more than 1000 units behind
 * that position are destroyed. generateClouds takes start true for the first band and false
 * afterwards, and countGenerate counts the bands to set each band's z offset. deleteAllClouds
 * resets that count, so the next start band begins at zero again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudGenerator : MonoBehaviour
{
    public float altitude = 700f;
    public int countClouds = 500;
    public float farConst = 10f;
    public GameObject cloud;
    public float offsetZ = 8000f;
    private int currentClouds;
    private List<GameObject> cloudsList = new List<GameObject>();
    public int countGenerate;
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    public void generateClouds(bool start, Vector3 pos)
    {
        int z = 0;
        bool isGenerate = false;
        if (start)
        {
            z = -1000;
            isGenerate = true;
        }
        else
        {
            if (cloudsList.Count > 0) {
                if (pos.z > cloudsList[cloudsList.Count - 1].transform.position.z - 1000)
                {
                    isGenerate = true;
                }
            }
        }

        if (isGenerate) {
            currentClouds = 0;
            for (int i = 0; i < countClouds; ++i)
            {
                currentClouds++;
                Vector3 cloudPosition = new Vector3(0, 0, 0);
                cloudPosition.y = altitude;
                int x = Random.Range(-10000, 10000);
                cloudPosition.x += x;
                // Clouds sit farConst apart from the band origin. With the defaults, the start
                // band spans z -990 to 4000 and the next band spans 8010 to 13000.
                cloudPosition.z += (offsetZ * countGenerate) + (farConst * currentClouds) + z;

                GameObject cl = Instantiate(cloud, cloudPosition, Quaternion.identity);
                cl.transform.parent = this.gameObject.transform;

                cloudsList.Add(cl);
            }

            countGenerate++;
        }

        if (pos.z > countGenerate + offsetZ) {
            for (int i = 0; i < cloudsList.Count; ++i)
            {
                // Destroyed clouds stay in the list, and Unity's overloaded null comparison skips
                // them.
                if (cloudsList[i] != null)
                {
                    if (pos.z > cloudsList[i].transform.position.z + 1000)
                    {
                        Destroy(cloudsList[i]);
                    }
                }
            }
        }
    }

    public void deleteAllClouds() {
        for (int i = 0; i < cloudsList.Count; ++i)
        {
            if (cloudsList[i] != null)
            {
                Destroy(cloudsList[i]);
            }
        }

        cloudsList.Clear();
        countGenerate = 0;
    }
}
