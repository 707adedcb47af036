/*
 * Drives a biting flower: when a living Player stays in the trigger, the child flower rises from
 * its lowered height to the origin, waits half a second, then sinks back, and the flag blocks any
 * retrigger until the sink finishes.
 */
using System;
using UnityEngine;


/// <summary>
/// 食人花
/// </summary>
public class ChomperService : MonoBehaviour
{
	public ChomperService()
	{
		
	}
	
	//是否触发
	private bool m_isTrigger;
	private GameObject m_flower;
	private Animator m_animator;
	private float m_high = -180;
	
	private void Start()
	{
		Init();
	}
	
	private void Update()
	{
	}
	
	private void Init()
	{
		if (m_flower == null)
		{
			// The child is looked up by this object's own name with any "(Clone)" suffix removed,
			// so the child must carry the prefab's name.
			m_flower = gameObject.transform.Find(gameObject.name.Replace("(Clone)", string.Empty)).gameObject;
			m_animator = m_flower.GetComponent<Animator>();
		}
	}
	
	private void OnEnable()
	{
		Init();
		Reset();
	}
	
	private void Reset()
	{
		m_isTrigger = false;
		if (m_flower != null)
		{
			m_flower.transform.localPosition = new Vector3(0, m_high, 0);
			m_animator.SetBool("isTrigger", false);
		}
	}
	
	public void OnTriggerStay2D(Collider2D coll)
	{
		if (m_isTrigger)
		{
			return;
		}
		Player player  = coll.GetComponent<Player>();
		if (player != null && player.isLive)
		{
			// Set before the move starts so that repeated stay events during the attack return
			// early; only the completion callback in Back clears it.
			m_isTrigger = true;
			AnimSystem.Move(m_flower,Vector3.zero, 0.5f, InteType.InCubic, true,(objs)=>{
					TimerCallBackUtility.SetCallOnceTimer(0.5f, Back);
			});
			m_animator.SetBool("isTrigger", true);
		}
		
	}
	
	private void Back()
	{
		AnimSystem.Move(m_flower,new Vector3(0, m_high, 0), 0.5f, InteType.Linear, true,(objs)=>{
					m_isTrigger = false;
		});
		m_animator.SetBool("isTrigger", false);
	}
}
