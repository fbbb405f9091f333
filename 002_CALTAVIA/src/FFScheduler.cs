/*
 * Holds jobs sorted by due time and passes each to the handler once GameApi's server time reaches
 * it. Clear only raises a flag, and the list empties at the next AddJob or ProcessJobs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FFScheduler<T>  {
	public delegate void JobHandler(T jobData);
	
	List<KeyValuePair<long, T>> Schedule;
	JobHandler Handler;

	bool ShouldClear = false;
	
	public FFScheduler(JobHandler handler) {
		this.Handler = handler;
		this.Schedule = new List<KeyValuePair<long, T>>();
	}
	
	public void AddJob(long dueTime, T jobData) {
		if (ShouldClear) {
			ShouldClear = false;
			Schedule.Clear();
		}

		Schedule.Add(new KeyValuePair<long, T>(dueTime, jobData));
		Schedule.Sort((a, b) => {
			long cmp = a.Key - b.Key;
			if (cmp > 0) {
				return 1;
			} else if (cmp < 0) {
				return -1;
			}
			return 0;
		});
	}
	
	public void ProcessJobs() {
		if ( ShouldClear ) {
			ShouldClear = false;
			Schedule.Clear();
		}
		long serverTime = GameApi.Instance.GetServerTime();
		
		// Jobs with equal due times run in no guaranteed order, since List.Sort is not stable.
		while (Schedule.Count > 0 && Schedule[0].Key <= serverTime) {
			KeyValuePair<long, T> job = Schedule[0];
			Schedule.RemoveAt(0);
			Handler(job.Value);
		}
	}

	public void Clear() {
		ShouldClear = true;
	}
}
