/*
 * Moves a pooled note ball down each frame by a distance read from the PlayingController. When the
 * ball drops below the controller's self-destroy line, it reports this to the controller and
 * returns to the BallPool. Start finds the controller through the GameController tag and caches
 * the dead-line Y. The MIDI message and pool type are set from outside and used when reporting and
 * returning the ball.
 */
using AudioSynthesis.Midi;
using UnityEngine;

public class NoteBall3D : MonoBehaviour {
    private BallPool.BoolType mBallType;
    
    private PlayingController mPlayingController;
    
    private MidiMessage _midiMessage;

    private float _deadLineY;

    public void SetNoteBallType( BallPool.BoolType type ) {
        mBallType = type;
    }

    public BallPool.BoolType getNoteBallType() {
        return mBallType;
    }
    
    void Start () {
        Destroy( GetComponent<SphereCollider>() ); // this must be destoryed, hence eliminates physical movement effect

        // find PlayingController
        GameObject mGameController = GameObject.FindWithTag("GameController");
        if ( mGameController != null ) { // found
            mPlayingController = mGameController.GetComponent<PlayingController>();
            if ( mPlayingController == null ) {
                Debug.Log("Cannot find 'GameController' script");
                return;
            }
        }
        
        // set dead line coordinate Y
        _deadLineY = mPlayingController.GetSelfDestroyLineY();
    } 
	
	/// <summary>
	/// The step size comes from the controller on every frame, so each ball falls by the same
	/// amount, and no ball moves while the controller is paused.
	/// </summary>
	void LateUpdate () { // apply uniform velocity to uniform motion, in real time
        if ( mPlayingController.isPausedState() ) return;
        
        float mVal = mPlayingController.GetCurrentMovingLength();
        
        Vector3 mTmpPos = gameObject.transform.position;
        Vector3 mNewPos = new Vector3(mTmpPos.x, mTmpPos.y - mVal, mTmpPos.z);
        
        transform.position = mNewPos;

        // Example: with the dead line at -5 and a ball at -4.8, a step of 0.3 leaves it at -5.1,
        // so it is removed this frame.
        if ( mNewPos.y < _deadLineY ) {
            triggerDestroySelf();
        }
    }

    private void notifyMissed() {
        if ( _midiMessage.noteForUserTouch ) {
            mPlayingController.OnNoteMissed();
        }
    }

    private void triggerDestroySelf() {
        mPlayingController.onNoteBallDestoriedByGC(gameObject, _midiMessage);
        destroyWithoutAnim();
    }

    public void setNoteMessage(MidiMessage midiMessage) {
       _midiMessage = midiMessage;
    }

    public MidiMessage getNoteMessage() {
       return _midiMessage;
    }
    
    
    
    public void destroyWithoutAnim() {
        mPlayingController.mBallPool.ReturnObject(gameObject, mBallType);
    }
    
    /// <summary>
    /// Returns the ball first. It then takes a destroy animation from the pool, chosen by the
    /// message's renderCount, and places it at the ball's position with no rotation.
    /// </summary>
    public void destroy() {

        mPlayingController.mBallPool.ReturnObject( gameObject , mBallType );
        
        // get current location of note-ball
        Vector3 mBallLocation = transform.position;

        // move the assigned animation effect object onto the ball location
        GameObject mAnim = mPlayingController.mBallPool.GetObject( BallPool.getBallDestroyAnimByCount(_midiMessage.renderCount) );
        mAnim.transform.position = mBallLocation;
        mAnim.transform.rotation = Quaternion.identity;
        
    }// destroy
}
