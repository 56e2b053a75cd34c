/*
 * Holds a LIFO queue of resources plus counters that the cacher updates as downloads finish.
 * GetStatus recomputes the derived fields on demand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceDownloadingStack {
	public string statusName;
	public int total;
	public int completed;
	/// <summary>
	/// Kept up to date only by GetStatus, like allDone.
	/// </summary>
	public int remaining;
	public int failed;
	public bool allDone;

	Stack<DownloadabaleResource> stack;

	public ResourceDownloadingStack(string _name) {
		statusName = _name;
		stack = new Stack<DownloadabaleResource>();
	}

	public void Add(DownloadabaleResource res) {
		stack.Push(res);
	}

    /// <summary>
    /// Takes a snapshot of the total, so resources added afterwards are downloaded but not counted
    /// in it.
    /// </summary>
    public void InitBeforeDownloading() {
		total = stack.Count;
    }

	public DownloadabaleResource GetNext() {
		if (stack.Count > 0) {
            return stack.Pop();
		}
		return null;
	}

	public ResourceDownloadingStack GetStatus(){
		remaining = stack.Count;
		// Failures count toward allDone, so a run with errors still ends.
		allDone = (completed + failed) >= total;
		return this;
	}


}
