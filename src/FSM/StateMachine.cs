/*
 * Runs a queue of states for one owner object. Each state is queued by type and built only when it
 * is reached. It is then given the owner and the machine, entered, and executed on each call until
 * it stops returning kContinue, after which it is exited and dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Adventure;

namespace FSM
{
	public class StateMachine<OwnerType>
	{
		public class State : StateInterface
		{
			OwnerType	owner_;
			public OwnerType owner 
			{
				get{ return owner_; }
				set{ owner_ = value; }
			}

			StateMachine <OwnerType> machine_;
			public StateMachine <OwnerType> machine 
			{
				get{ return machine_; }
				set{ machine_ = value; }
			}

			public virtual void Enter()
			{
			}

			public virtual Continuation Execute()
			{
				return Continuation.kFinish;
			}

			public virtual void Exit()
			{
			}

			/// <summary>
			/// Usable only once this state is active, because machine is assigned at dequeue; the
			/// pushed state runs after any states already queued.
			/// </summary>
			protected void Push <StateClass> () where StateClass : State, new()
			{
				machine.Push <StateClass> ();
			}
		}

		OwnerType									owner_;
		State										state_;
		Queue <NewStateDelegate> sequence_ = new Queue<NewStateDelegate>();

		delegate State NewStateDelegate();

		public StateMachine( OwnerType owner )
		{
			owner_ = owner;
		}

		public void Push <StateClass> () where StateClass : State, new()
		{
			// The lambda defers construction, so each push yields a fresh instance at dequeue time
			// rather than at push time.
			sequence_.Enqueue( () => new StateClass() );
		}

		public State GetCurrentState()
		{
			return state_;
		}

		public bool IsEnd()
		{
			return (state_ == null && sequence_.Count <= 0);
		}

		public void Execute()
		{
			Continuation cont = Continuation.kContinue;
			// One call keeps taking and running states while each one finishes at once, and stops
			// when a state returns kContinue or nothing is left.
			do
			{
				if( state_ == null )
				{
					// 次のステートを取り出す.
					if( sequence_.Count > 0 )
					{
						state_ = sequence_.Dequeue() ();
						if( state_ != null )
						{
							state_.owner   = owner_;
							state_.machine = this;
							state_.Enter();
						}
					}
					else break;
				}

				if( state_ != null )
				{
					cont = state_.Execute();
					// ステートが終了したらクリアする.
					if( cont != Continuation.kContinue )
					{
						state_.Exit();
						state_ = null;
					}
				}
				
			}
			while( cont != Continuation.kContinue );
		}
	}
}
