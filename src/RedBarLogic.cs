/*
 * Holds an Image reference and adds no behavior beyond the base class's initialization.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZalleRia;

public class RedBarLogic : CoreUIBase
{
    public Image image;

    void Start()
    {

    }

    void Update()
    {

    }

    public override void initialize()
    {
        base.initialize();
    }
}
