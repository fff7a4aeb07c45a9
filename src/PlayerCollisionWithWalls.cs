/*
 * Plays collision sounds by layer and tag. A Wall or Building layer plays the wall sound, plus the
 * tree sound for colliders tagged Tree. An Interactable tagged Door plays the door sound.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerSound))]
public class PlayerCollisionWithWalls : MonoBehaviour
{
    private PlayerSound _playerSound;

    private void Start() {
        _playerSound = GetComponent<PlayerSound>();
    }

    private void OnCollisionEnter(Collision collision) {
        int layer = collision.gameObject.layer;
        // Layers are looked up by name on each collision. LayerMask.NameToLayer returns -1 for an
        // unknown name.
        int wallLayer = LayerMask.NameToLayer("Wall");
        int buildLayer = LayerMask.NameToLayer("Building");
        int interactableLayer = LayerMask.NameToLayer("Interactable");

        if(layer == wallLayer || layer == buildLayer) {
            _playerSound.PlayWallCollision();

            if(collision.collider.gameObject.CompareTag("Tree")) {
                _playerSound.PlayTreeCollision();
            }
        }

        if(layer == interactableLayer) {
            if (collision.gameObject.CompareTag("Door")) {
                _playerSound.PlayDoorCollision();
            }
        }
    }
}
