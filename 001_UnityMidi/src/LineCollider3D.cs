/*
 * Handles note balls entering this object's trigger volume. For a ball tagged NoteBall whose
 * message is marked to play automatically, it notifies the PlayingController and returns the ball
 * to the pool as the Invisible type. Any other ball passes through untouched.
 */
using AudioSynthesis.Midi;
using UnityEngine;

public class LineCollider3D : MonoBehaviour {
    public GameObject animObject;

    public PlayingController mPlayingController;

    public BallPool mBallPool;
    
    void Start () {
        Destroy( GetComponent<BoxCollider>() );
    }

    void OnTriggerEnter(Collider other) {
        if ( other.gameObject.CompareTag("NoteBall") ) { // only for the object tag'ed 'NoteBall'
            NoteBall3D mNoteBall = other.gameObject.GetComponent<NoteBall3D>();
            var mMessage = mNoteBall.getNoteMessage();
            if ( mMessage.notePlayAutomatic ) {
                Debug.Log("On Trigger Enter Line Collider");
                // The controller is notified before the ball goes back to the pool, so it still
                // receives the live object along with its message.
                mPlayingController.onNoteBallDestoried(other.gameObject, mMessage);

                // (properly) return this ball to the pool objects
                mPlayingController.mBallPool.ReturnObject( other.gameObject , BallPool.BoolType.Invisible);
            }
            else {
            }
            
            
        }
        
    }
    
}
