/*
 * Holds a mutable pair of integer coordinates that can be reset in place and compared by value.
 */
using UnityEngine;

public class IntVector2 {
public int x, y;
public IntVector2(){}
public IntVector2(int x0, int y0){x=x0; y=y0;}
public void set (int x0, int y0){x=x0; y=y0;}
public bool equals (IntVector2 other){return (x==other.x) && (y==other.y);}
public bool equals (int xo, int yo){return (x==xo) && (y==yo);}
};
