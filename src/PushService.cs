/*
 * Keeps a single persistent instance that turns action text into bytes with ActionCompiler and
 * sends them to the server. Push works only after an instance has run Awake.
 */
using UnityEngine;

public class PushService : MonoBehaviour
{
    private static PushService instance = null;

    void Awake()
    {
        if( instance == null ) 
        {
            instance = this; 
            DontDestroyOnLoad(gameObject);
            init();
        }
        else {
            // A second copy is destroyed, so the static Push always reaches the first instance.
            Destroy(gameObject);
        }

    }

    private void init()
    {
        
    }

    void Start()
    {
    }

    void Update()
    {
    }

    //static function
    public static void Push(string action_text)
    {        
        instance.push(action_text);
    }

    private void push(string action_text)
    {
        ActionCompiler ac   = new ActionCompiler(action_text);
        byte[] barray       = ac.command();
        Debug.Log("Patrol size =  " + barray.Length);
        // The payload goes out under code 3002 with an empty first argument.
        ZalleRia.ServerService.SendBinary(string.Empty, 3002, barray);
    }
}
