/*
 * Base for UI elements placed by UIContainer: it holds the element's props and one string
 * callback, which invoke calls with props.id, while the initialize, transition, replace and fire
 * hooks are empty here unless overridden.
 */
using UnityEngine;
using System;

namespace ZalleRia { 
public class CoreUIBase : MonoBehaviour
{
	public UIElement.Props props;
	
	Action<string> _callback;
	public virtual void initialize()
	{
		
	}	

	public virtual void transitionOn()
	{
		
	}

	public virtual void transitionOff()
	{
		
	}

public virtual void remove_callback()
	{
		_callback = null;
	}

	/// <summary>
	/// Replaces any earlier callback, so only one is kept.
	/// </summary>
	public virtual void callback(Action<string> cb)
	{	
		_callback = cb;
	}

	public virtual void invoke()
	{
		if(_callback != null)
		{
			_callback(props.id);
		}
	}

	public virtual void replace()
	{
		
	}

	public virtual void replace(string pattern, string replace_with)
	{

	}

	public virtual void fire()
	{

	}

	public virtual void fire2()
	{

	}
}
}
