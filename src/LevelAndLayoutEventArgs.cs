/*
 * Event data with a level id and a layout id, set in the constructor and read-only outside it.
 */
using System;

public class LevelAndLayoutEventArgs : EventArgs {

	public LevelAndLayoutEventArgs(string levelID, string layoutID) {
		this.level_id = levelID;
		this.layout_id = layoutID;
	}

	public string level_id { get; private set; }
	public string layout_id { get; private set; }

}
