/*
 * Serializable int whose value comes either from its own ConstantValue or from a shared
 * IntVariable asset, selected by UseConstant. When Range is on, reads and writes are clamped to
 * Min..Max. SetRange sets the bounds and calls OnValidate to correct them if Min ends up above
 * Max.
 */
using UnityEngine;

[System.Serializable]
public class IntRefrence
{
    [SerializeField]
    private bool Range;
    [SerializeField]
    private int Min;
    [SerializeField]
    private int ConstantValue;
    [SerializeField]
    private IntVariable Variable;
        
    [SerializeField]
    private int Max = 1;
    [SerializeField]
    private bool UseConstant = true;

    public int Value
    {
        get
        {
            if (UseConstant)
            {
                // Reading a constant outside the range also writes the clamp back, e.g. Min 0, Max
                // 1 and ConstantValue 4 returns 1 and ConstantValue becomes 1.
                if (Range)
                {
                    if (ConstantValue > Max)
                    {
                        ConstantValue = Max;
                        return ConstantValue;
                    }
                    else if (ConstantValue < Min)
                    {
                        ConstantValue = Min;
                        return ConstantValue;
                    }
                }
                return ConstantValue;
            }
            else
            {
                // The variable path clamps only what is returned; the IntVariable keeps its stored
                // value.
                if (Range)
                {
                    if (Variable.Value > Max)
                        return Max;
                    else if (Variable.Value < Min)
                        return Min;
                }
                return Variable.Value;
            }
        }
        set
        {
            if (UseConstant)
            {
                ConstantValue = value;

                if (Range)
                {
                    if (ConstantValue > Max)
                        ConstantValue = Max;
                    if (ConstantValue < Min)
                        ConstantValue = Min;
                }
            }
            else
            {
                if (Variable != null)
                {
                    // An out-of-range write stores the nearest bound in the IntVariable, e.g. Min
                    // 0 and value -2 stores 0.
                    if (Range)
                    {
                        if (value > Max)
                        {
                            Variable.Value = Max;
                            return;
                        }
                        else if (value < Min)
                        {
                            Variable.Value = Min;
                            return;
                        }
                    }
                    Variable.Value = value;
                }
                else
                    Debug.LogError("IntVariable is Null!!!");
            }
        }
    }

    public void SetRange(bool RangeOn, int _Min = 0, int _Max = 1)
    {
        Range = RangeOn;
        Min = _Min;
        Max = _Max;
        OnValidate();
    }
    public bool OnValidate()
    {
        Debug.Log("Hit");
        // Crossed bounds set Min to Max - 1, e.g. Min 7 and Max 3 give Min 2; the return value
        // says whether a correction happened.
        if (Range && Min > Max)
        {
            Debug.Log("Min Value can not be More then the Max Value !!!");
            Min = Max - 1;
            return true;
        }
        return false;
    }

}
