/*
 * Animates one pooled flea. InitFlea shows it at the position saved in Awake, with a random scale
 * and a random extra rotation, then alternates between idling for 1 to 1.5 s (through Invoke) and
 * a 0.8 s vertical hop shaped by jumpCurve. FleaTouched cancels the pending jump and plays Splash.
 * KillFlea hides the flea and adds one to the round's kill count through FleasMinigame.Instance.
 */
using UnityEngine;

public class FleaController : MonoBehaviour
{
    Animator animator;
    public float SizeFrom = 0.7f;
    public float SizeTo = 1.1f;

    private float _timeToJump = 0.8f;
    private float _timeAcumToJump;

    public AnimationCurve jumpCurve;

    private float _distanceToJump;

    private FleaState _currentState;

    private Vector3 _posOriginal;

    private RectTransform rec;

    public AudioSource audioSource;
    public AudioClip sndJump;

    void Awake()
    {
        animator = GetComponent<Animator>();
        rec = GetComponent<RectTransform>();

        // The rest position is read once in Awake, and every InitFlea and every jump is measured
        // from it.
        _posOriginal = rec.position;
    }

    public void InitFlea()
    {
        // A flea still alive has a jump pending; it is dropped so only the new one is scheduled.
        CancelInvoke();
        gameObject.SetActive(true);
        float size = Random.Range(SizeFrom, SizeTo);
        gameObject.transform.localScale = new Vector3(size, size, size);

        // Rotate adds to the current angle, so rotations pile up each time the flea is reused.
        gameObject.transform.Rotate(0, 0, Random.Range(0, 360));

        // The integer overload makes the jump height a whole number from 50 to 99.
        _distanceToJump = Random.Range(50, 100);

        rec.position = _posOriginal;

        animator.SetTrigger("Init");
        Idle();
    }

    private void Jump()
    {
        _currentState = FleaState.Jumping;
        _timeAcumToJump = 0;
        audioSource.PlayOneShot(sndJump, 0.5f);
    }

    private void Idle()
    {
        _currentState = FleaState.Idle;
        Invoke("Jump", Random.Range(1f, 1.5f));
    }

    void Update()
    {
        if (_currentState == FleaState.Jumping)
        {
            _timeAcumToJump += Time.deltaTime;

            // For example, 0.4 s into a 0.8 s jump gives 0.5, and the height is the jump distance
            // × jumpCurve(0.5) above the rest position.
            float percentaje = _timeAcumToJump / _timeToJump;
            float distanceAcumToJump = _distanceToJump * jumpCurve.Evaluate(percentaje);
            rec.position = new Vector3(_posOriginal.x, _posOriginal.y + distanceAcumToJump, _posOriginal.z);

            // When the jump is done, Idle schedules the next one, so the flea keeps jumping until
            // it is touched, reinitialised or killed.
            if (percentaje >= 1)
            {
                _currentState = FleaState.Idle;
                Idle();
            }
        }
    }

    public void FleaTouched()
    {
        CancelInvoke();
        // Only the Jumping state moves the flea in Update, so a Dying flea stays where it was hit.
        _currentState = FleaState.Dying;
        animator.SetTrigger("Splash");
    }

    public void KillFlea()
    {
        // Clears any jump still scheduled, so a flea that is reused later starts with only its new
        // schedule.
        CancelInvoke();
        animator.SetTrigger("Init");
        gameObject.SetActive(false);
        FleasMinigame.Instance.CountFleasKilled++;
    }

    private enum FleaState
    {
        Idle,
        Jumping,
        Dying
    }
}
