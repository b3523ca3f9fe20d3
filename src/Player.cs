using UnityEngine;

/// <summary>
/// Moves right at a fixed speed and falls under physics only after the game starts.
/// </summary>
public class Player : MonoBehaviour {

    public float jumpVelocity = 8.5f;

    public float moveXPerSec = 1.5f;

    public GameMananger _gameManager;

    Rigidbody2D _rigidBody;

    // Use this for initialization
    void Start () {
        _rigidBody = GetComponent<Rigidbody2D>();

		// Kinematic until the game starts, so gravity does not pull the player down during the
		// get-ready screen.
		_rigidBody.isKinematic = true;
    }

	public void onGameStart()
	{
		_rigidBody.isKinematic = false;
	}

    public void jump()
    {
        // The velocity is replaced rather than added to, so each jump has the same strength
        // whatever the fall speed.
        _rigidBody.velocity = new Vector2 (0, jumpVelocity);

		// play jump sound
		SoundManager.PlaySFX("sfx_wing");
    }

	public void die()
	{
		_rigidBody.velocity = Vector2.zero;
		_rigidBody.isKinematic = true;

		// play die sound
		SoundManager.PlaySFX("sfx_die");
	}
	
	// Update is called once per frame
	void Update () {
        
        // don't update when game is not start
        if (!_gameManager.IsGameStart) {
			return;
		}

        // movement forward
        {
            // The x position is moved directly, and the x velocity stays 0 because jump sets only
            // y.
            float xDestination = gameObject.transform.position.x + moveXPerSec * Time.deltaTime;
            gameObject.transform.position = new  Vector2(xDestination, gameObject.transform.position.y);
        }
    }

	void OnCollisionEnter2D(Collision2D collision) 
	{
		string tag = collision.collider.tag;

		// Only colliders tagged Enemies end the game; other contacts are ignored.
		if (tag == "Enemies") {
			Debug.Log ("GameOver");
			_gameManager.gameOver ();
		}

	}
}
