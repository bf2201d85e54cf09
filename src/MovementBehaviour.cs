/*
 * Moves a fighter by applying physics impulses along its local axes. Input calls store the wanted
 * x and z direction, and each physics step pushes the Rigidbody with that direction scaled by
 * moveSpeed.
 */
using UnityEngine;

public class MovementBehaviour : MonoBehaviour 
{
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private float dodgeSpeed;

    private Vector3 moveDirection;

    private Rigidbody physicsBody;

	public float MoveSpeed 
	{
		get 
		{
			return moveSpeed;
		}
		set 
		{
			moveSpeed = value;
		}
	}

    private void Awake()
	{
        physicsBody = GetComponent<Rigidbody>();
	}

    private void FixedUpdate()
	{
		UpdateMovement();
	}

    public void MoveHorizontal(float directionX)
    {
        moveDirection.x = directionX;
    }

    public void MoveVertical(float directionZ)
    {
        moveDirection.z = directionZ;
    }

    public void Dodge()
    {
        // Pushes backward along local z: with a dodgeSpeed of 2 the impulse is 20 units opposite
        // the facing direction.
        Vector3 velocity = new Vector3(0, 0, -10f) * dodgeSpeed;
        physicsBody.AddForce(transform.TransformDirection(velocity), ForceMode.Impulse);
	}

	private void UpdateMovement()
    { 
        Vector3 velocity = new Vector3(moveDirection.x, 0, moveDirection.z) * moveSpeed;
        physicsBody.AddForce(transform.TransformDirection(velocity), ForceMode.Impulse);
	}
}
