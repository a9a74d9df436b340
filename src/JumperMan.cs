/*
 * Moves a 3D rigidbody from horizontal input and lets Space jump only while a sphere check finds
 * ground.
 */
using UnityEngine;

public class JumperMan : MonoBehaviour
{
    private float horizontalInput;
    private bool isGrounded;
    private Rigidbody rigidbody;

    void Awake()
    {
        rigidbody = gameObject.GetComponent<Rigidbody>();
        gameObject.layer = 10;
    }

    // Update is called once per frame
    void Update()
    {
        horizontalInput = Input.GetAxis("Horizontal");
        // Layer mask 1 tests only layer 0, within radius 0.8 of the centre.
        isGrounded = Physics.CheckSphere(this.transform.position, 0.8f, 1);

        if(Input.GetKeyDown(KeyCode.Space) && isGrounded){
            Debug.Log("Jump");
            var velocity = rigidbody.velocity;
            // A jump overwrites vertical velocity instead of adding to it.
            velocity.y = 10;
            rigidbody.velocity = velocity;
        }

        rigidbody.AddForce(10*horizontalInput * Vector3.right * Time.deltaTime, ForceMode.VelocityChange);
    }
}
