using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

/// <summary>
/// A line graph of gl.GraphData rows start_array_idx.. (lines rows, x_points values each) drawn
/// inside a panel through Vectrosity: the frame, then each row scaled to y_max_value (0: the
/// largest value shown).
/// </summary>
public class GraphView
{
	public int start_array_idx;
	public int lines;
	public Color line_color;
	public float line_width;
	public Color frame_color;
	public float frame_width;
	public int x_points;
	public int x_grid_gap;
	public string x_axis_label;
	public string y_axis_label;
	public long y_max_value;

	public void drawGraph(Global gl, RectTransform panel)
	{
		Rect r = panel.rect;
		Vector2 origin = (Vector2)panel.position + new Vector2(r.x, r.y);
		List<Vector2> frame = new List<Vector2> { origin, origin + new Vector2(0, r.height), origin + new Vector2(r.width, r.height), origin + new Vector2(r.width, 0), origin };
		VectorLine frameLine = new VectorLine("GraphFrame", frame, frame_width);
		frameLine.SetColor(frame_color);
		frameLine.Draw();

		// min starts at 0, so the bottom of the graph is always zero or below.
		long min = 0, max = y_max_value;
		for (int l = 0; l < lines; l++)
			for (int x = 0; x < x_points; x++)
			{
				long v = gl.GraphData[start_array_idx + l, x];
				if (y_max_value == 0 && v > max) max = v;
				if (v < min) min = v;
			}
		// Avoids dividing by zero when every value equals min; all zeros give the range 0..1 and a
		// flat line at the bottom.
		if (max == min)
			max = min + 1;

		for (int l = 0; l < lines; l++)
		{
			List<Vector2> points = new List<Vector2>();
			for (int x = 0; x < x_points; x++)
			{
				// Points are spread evenly across the width: 5 points on 200 give x = 0, 50, 100,
				// 150, 200. A single point sits at the left edge.
				float px = x_points > 1 ? r.width * x / (x_points - 1) : 0f;
				float py = r.height * (gl.GraphData[start_array_idx + l, x] - min) / (float)(max - min);
				points.Add(origin + new Vector2(px, py));
			}
			VectorLine line = new VectorLine("Graph" + (start_array_idx + l), points, line_width);
			line.SetColor(line_color);
			line.Draw();
		}
	}
}
