/*
 * Keeps only the most recent logged string; each Log call overwrites the previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using HyperCasual;

namespace Snowballio{
	public class Debugger : SingletonMonoBehaviour<Debugger> {
		private string message;
		
		public void Log(string str){
			this.message = str;
		}
	}
}
