/*
 * When a Player-tagged collider enters, gives its BoxCollider2D the bouncy shared material and
 * sets the "liver" animator flag; Boom destroys this object.
 */
using UnityEngine;

public class Liver : MonoBehaviour
{
	public PhysicsMaterial2D bouncy;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Player")
		{
			collision.gameObject.GetComponent<BoxCollider2D>().sharedMaterial = bouncy;

			GetComponent<Animator>().SetBool("liver", true);
		}
	}

	public void Boom()
	{
		Destroy(gameObject);
	}
}
