/*
 * Holds the result of packing images into one sheet, with lookup by image index. It also keeps a
 * set of rectangles that may not overlap, checking each new one against all stored ones.
 */
using System;
using System.Collections.Generic;

namespace Atlas
{
	public class AtlasEntry
	{
		public int index;
		public int x;
		public int y;
		public int w;
		public int h;
		public bool flipped;
	}
	
	public class AtlasData
	{
		public int width;
		public int height;
		public float occupancy;
		
		public AtlasEntry[] entries;
		
		public AtlasEntry FindEntryWithIndex(int index)
		{
			// Linear search that returns the first entry with a matching index, or null when none
			// matches.
			return Array.Find(entries,
				delegate(AtlasEntry e){
					return index == e.index;
				});
		}
	}

	class RectSize {
		public int width;
		public int height;
	}

	class Rect
	{
		public int x;
		public int y;
		public int width;
		public int height;
		
		/// <summary>
		/// Edges are inclusive, so a rectangle equal to b counts as contained.
		/// </summary>
		public static bool IsContainedIn(Rect a, Rect b) {
			return a.x >= b.x
				&& a.y >= b.y
				&& a.x + a.width <= b.x + b.width
				&& a.y + a.height <= b.y + b.height;
		}

		public Rect Copy() {
			Rect copy = new Rect();
			copy.x = x;
			copy.y = y;
			copy.width = width;
			copy.height = height;
			return copy;
		}
	}
	
	class DisjointRectCollection
	{
		public List<Rect> rects = new List<Rect>();
		
		public bool Add(Rect r) {
			// Zero-area rects report success but are never stored.
			if(r.width == 0 || r.height == 0) {
				// Why add a Rect with an empty area?
				return true;
			}
			// On overlap the rect is rejected and the list stays unchanged.
			if(!Disjoint(r)) {
				return false;
			}
			rects.Add(r);
			return true;
		}
		
		public void Clear() {
			rects.Clear();
		}
		
		private bool Disjoint(Rect r)
		{
			if(r.width == 0 || r.height == 0) {
				return true;
			}
			for(int i = 0; i < rects.Count; i++) {
				if(!IsDisjoint(rects[i], r)) {
					return false;
				}
			}
			return true;
		}
		
		private static bool IsDisjoint(Rect a, Rect b)
		{
			// Touching edges count as disjoint: a at x 0 with width 10 and b at x 10 pass because
			// 0+10 <= 10.
			if(a.x + a.width <= b.x ||
				b.x + b.width <= a.x  ||
					a.y + a.height <= b.y ||
					b.y + b.height <= a.y)
			{
				return true;
			}
			return false;
		}
	}
}
