using UnityEngine;

public class BarneyRock : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        Vector3 max = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
        Vector3 min = Camera.main.ScreenToWorldPoint(Vector3.zero);

        if (transform.position.x < min.x || transform.position.x > max.x)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        
        //Damage
        if (other.gameObject.tag == "Enemy")
        {
            Destroy(this.gameObject);
        }


    }
}
