/*
 * Moves a spawned projectile forward at _Speed units per second for _LifeSpan seconds, then
 * destroys it. It plays a named fire sound through SoundService at start and on later re-enables.
 */
using UnityEngine;
public class PlasmaBullet : MonoBehaviour
{
    public AudioSource MyAudio;
    public string FireName;
    [SerializeField] private float _Speed = 10;
    [SerializeField] private float _LifeSpan = 3;
    [SerializeField] private float _Size = 0.5f;
    private bool _IsRuuning;
    private float timer;
    private bool _Started;

    private void Start()
    {
        // When an AudioSource is assigned, it is registered with SoundService and its clip name
        // replaces FireName, so the clip must be set.
        if (MyAudio != null)
        {
            //是否用声音服务
            SoundService.Add(MyAudio);
            FireName = MyAudio.clip.name;
        }

        SoundService.Play(FireName);

        transform.localScale = new Vector3(_Size, _Size, _Size);
        _IsRuuning = true;
        _Started = true;
    }

    private void Update()
    {
        if (_IsRuuning)
        {
            transform.position += transform.forward * _Speed * Time.deltaTime;
            timer += Time.deltaTime;

            // With a speed of 10 and a life span of 3, the bullet travels about 30 units before it
            // is removed.
            if (timer >= _LifeSpan)
            {
                _IsRuuning = false;
                timer = 0;
                transform.localPosition=new Vector3(0f, 0f, -5);
                Destroy(gameObject);
            }
        }
    }

    public void OnEnable()
    {
        _IsRuuning = true;

        // OnEnable runs before Start on the first enable, so _Started keeps the sound from playing
        // twice; later re-enables play it again.
        if (_Started && !string.IsNullOrEmpty(FireName))
        {
            SoundService.Play(FireName);
        }
    }
}
