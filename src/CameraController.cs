/*
 * Follows whichever hero PlayerManager marks as active, aiming 3 units above it at z -10 and
 * easing toward that point with Lerp factor deltaTime × 2, about 3% of the gap per frame at 60
 * fps.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
   
    private Transform player;
    private Vector3 pos;
    private void Start() {
    
    }   
    private void Update() {
        if(PlayerManager.activeCharacter == "samurai"){
            player = PlayerManager.GetSamurai().transform;
        }else{
            player = PlayerManager.GetArcherHero().transform;
        }
        pos = player.position;
        pos.z = -10;
        pos.y += 3;
        transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 2);
    }
}
