/*
 * Spawns the platform prefab at the first child's position on the first "Hit". The detonated
 * sprite shows while the static isCreated flag is set. Because isCreated is static, one spawn by
 * any Detonator2 blocks spawns by all others, and each instance's Start resets it to false.
 */
using UnityEngine;

public class Detonator2 : MonoBehaviour
{
    public GameObject platform;
    GameObject spawnedPlatform;
    public static bool isCreated;
    public Sprite idle;
    public Sprite detonated;

    // Start is called before the first frame update
    void Start()
    {
        isCreated = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isCreated == false)
        {
            GetComponent<SpriteRenderer>().sprite = idle;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = detonated;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Hit" && isCreated == false)
        {
            spawnedPlatform = Instantiate(platform, transform.GetChild(0).transform.position, Quaternion.identity);
            isCreated = true;
        }
    }
}
