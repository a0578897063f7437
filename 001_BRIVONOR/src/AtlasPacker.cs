/*
 * Packs rectangles into an atlas that can grow, keeping a list of free rectangles that may
 * overlap. AddRect pads the request and asks FindPosition for the free spot with the lowest top
 * edge. If nothing fits, Enlarge doubles the atlas width or height, and this repeats until
 * something fits or both sizes have reached their maximums. The chosen spot is then carved out of
 * each free rectangle it overlaps by SplitFreeNode, and PruneFreeList drops free rectangles that
 * lie inside others. Clear resets the packer to one free rectangle of the default size, and the
 * constructor calls it so the packer is ready at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasPacker
{
	/// <summary>
	/// Set by Enlarge once width and height both equal their maximums; from then on AddRect returns
	/// zero-height rects until Clear is called.
	/// </summary>
	private bool m_Fulled;
	private int defaultWidth;
	private int defaultHeight;
	private int maxWidth;
	private int maxHeight;

	private int currentWidth;
	private int currentHeight;
	private int padding;
	/// <summary>
	/// Free areas in atlas coordinates; entries may overlap, but after pruning none lies wholly
	/// inside another.
	/// </summary>
	private List<Rect> freeRectangles = new List<Rect>();

	public AtlasPacker(int defaultWidth, int defaultHeight, int maxWidth, int maxHeight, int padding)
	{
		this.defaultWidth = defaultWidth;
		this.defaultHeight = defaultHeight;
		this.maxWidth = maxWidth;
		this.maxHeight = maxHeight;
		this.padding = padding;

		Clear();	
	}

	/// <summary>
	/// Edges are inclusive, so two equal rectangles count as contained in each other.
	/// </summary>
	public static bool IsContainedIn( Rect a, Rect b )
	{
		return a.x >= b.x && a.y >= b.y && a.x + a.width <= b.x + b.width && a.y + a.height <= b.y + b.height;
	}

	public bool IsFulled
	{
		get { return m_Fulled; }
	}

	public int DefaultWidth
	{
		get { return defaultWidth; }
	}

	public int DefaultHeight
	{
		get { return defaultHeight; }
	}

	public int MaxWidth
	{
		get  { return maxWidth; }
	}

	public int MaxHeight
	{
		get { return maxHeight; }
	}

	public int Width
	{
		get { return currentWidth; }
	}

	public int Height
	{
		get { return currentHeight; }
	}

	public void Clear()
	{
		m_Fulled = false;

		currentWidth = defaultWidth;
		currentHeight = defaultHeight;
		freeRectangles.Clear();
		freeRectangles.Add(new Rect(0, 0, currentWidth, currentHeight));
	}

	private void Enlarge()
	{
		if(currentWidth == maxWidth && currentHeight == maxHeight)
		{
			m_Fulled = true;
			return;
		}

		// Grows the shorter side. When width exceeds height, the strip below is added as free
		// space and height doubles; otherwise the strip to the right is added and width doubles.
		// For example, 256x256 becomes 512x256, then 512x512.
		if (currentWidth > currentHeight)
		{
			// 아래방향으로 확장을 위한 Free Rect 추가
			freeRectangles.Add(new Rect(0, currentHeight, currentWidth, currentHeight));
			
			// 아래방향으로 확장
			currentHeight = currentHeight << 1;
		}
		else
		{
			freeRectangles.Add(new Rect(currentWidth, 0, currentWidth, currentHeight));
			
			currentWidth = currentWidth << 1;
		}
		
		PruneFreeList();
	}

	// Returns Rect on Space
	public Rect AddRect(int width, int height)
	{
		Rect result = new Rect();
		result.height = 0;

		if(m_Fulled)
		{
			return result;
		}

		// A zero height means no fit, so each failed search grows the atlas once and then retries.
		while(false == m_Fulled && result.height == 0)
		{
			result = FindPosition(width + padding, height + padding);

			if(result.height == 0)
			{
				Enlarge();
			}
		}

		if (m_Fulled)
		{
			return result;
		}
		
		// i holds the count taken before splitting, so pieces that SplitFreeNode appends at the
		// end are not split again by the same rect. Each removal lowers both j and i.
		for (int i = freeRectangles.Count, j = 0; j < i; ++j)
		{
			if (SplitFreeNode(freeRectangles[j], result))
			{
				freeRectangles.RemoveAt(j);
				--j;
				--i;
			}
		}
		
		PruneFreeList();

		// The caller gets the unpadded size, and the padding stays as a gap on the right and
		// bottom. For width 30 and padding 2, the search uses 32 and the result reports 30.
		if(result.height > 0)
		{
			result.width -= padding;
			result.height -= padding;
		}
		return result;
	}
	
	private Rect FindPosition(float width, float height)
	{
		Rect bestNode = new Rect();
		bestNode.height = 0;
		
		float bestHeight = float.MaxValue;
		float bestWidth = 0;
		
		for (int i = 0; i < freeRectangles.Count; ++i)
		{
			if(freeRectangles[i].width < width)
				continue;
			
			if(freeRectangles[i].height < height)
				continue;

			float topSideY = freeRectangles[i].y + height;
			
			// A lower top edge wins, and ties go to the smaller x, which keeps placements toward
			// the top-left of atlas space.
			if (topSideY < bestHeight  ||  (topSideY == bestHeight  &&  freeRectangles[i].x < bestWidth))
			{
				bestNode.x = freeRectangles[i].x;
				bestNode.y = freeRectangles[i].y;
				bestNode.width = width;
				bestNode.height = height;
				bestHeight = topSideY;
				bestWidth = freeRectangles[i].x;
			}
		}
		
		return bestNode;
	}

	private bool SplitFreeNode(Rect freeNode, Rect usedNode)
	{
		// Test with SAT if the rectangles even intersect.
		if (usedNode.x >= freeNode.x + freeNode.width  ||  usedNode.x + usedNode.width <= freeNode.x  ||
		    usedNode.y >= freeNode.y + freeNode.height  ||  usedNode.y + usedNode.height <= freeNode.y)
			return false;
		
		// Each new piece keeps the free node's full extent along the other axis, so pieces overlap
		// at their corners; pruning later removes any that end up covered.
		if (usedNode.x < freeNode.x + freeNode.width && usedNode.x + usedNode.width > freeNode.x)
		{
			// New node at the top side of the used node.
			if (usedNode.y > freeNode.y && usedNode.y < freeNode.y + freeNode.height)
			{
				Rect newNode = freeNode;
				newNode.height = usedNode.y - newNode.y;
				freeRectangles.Add(newNode);
			}
			
			// New node at the bottom side of the used node.
			if (usedNode.y + usedNode.height < freeNode.y + freeNode.height)
			{
				Rect newNode = freeNode;
				newNode.y = usedNode.y + usedNode.height;
				newNode.height = freeNode.y + freeNode.height - (usedNode.y + usedNode.height);				
				freeRectangles.Add(newNode);
			}
		}
		
		if (usedNode.y < freeNode.y + freeNode.height && usedNode.y + usedNode.height > freeNode.y)
		{
			// New node at the left side of the used node.
			if (usedNode.x > freeNode.x && usedNode.x < freeNode.x + freeNode.width)
			{
				Rect newNode = freeNode;
				newNode.width = usedNode.x - newNode.x;
				freeRectangles.Add(newNode);
			}
			
			// New node at the right side of the used node.
			if (usedNode.x + usedNode.width < freeNode.x + freeNode.width)
			{
				Rect newNode = freeNode;
				newNode.x = usedNode.x + usedNode.width;
				newNode.width = freeNode.x + freeNode.width - (usedNode.x + usedNode.width);
				freeRectangles.Add(newNode);
			}
		}
		// Returning true tells AddRect to remove the original free node, which the pieces now
		// replace.
		return true;
	}

	private void PruneFreeList()
	{
		for (int i = 0; i < freeRectangles.Count; ++i)
		{
			for (int j = i+1; j < freeRectangles.Count; ++j)
			{
				// When two rects are equal, i is removed here first. The break then moves the
				// outer loop on to the element that slid into slot i, and the inner loop restarts
				// after it.
				if (IsContainedIn(freeRectangles[i], freeRectangles[j]))
				{
					freeRectangles.RemoveAt(i);
					--i;
					break;
				}
				if (IsContainedIn(freeRectangles[j], freeRectangles[i]))
				{
					freeRectangles.RemoveAt(j);
					--j;
				}
			}
		}
	}
}
