/*
 * Serializable string that reads and writes either its own constant or a shared StringVariable
 * asset, chosen by UseConstant. Writing with no variable assigned only logs an error.
 */
using UnityEngine;

[System.Serializable]
public class StringReference
{
    [SerializeField]
    private string ConstantValue;
    [SerializeField]
    private StringVariable Variable;
    [SerializeField]
    private bool UseConstant = true;

    public string Value
    {
        get
        {
            return UseConstant ? ConstantValue : Variable.Value;
        }
        set
        {
            if (UseConstant)
                ConstantValue = value;
            else
                if (Variable != null)
                    Variable.Value = value;
                else
                    Debug.LogError("StringVariable is Null!!!");
        }
    }

}
