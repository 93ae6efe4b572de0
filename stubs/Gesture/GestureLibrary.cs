// Stand-in for the third-party gesture recogniser's GestureLibrary: the named set of template
// strokes, read from the Resources folder as JSON:
// {"gestures":[{"name":"love","points":[[x,y],...]},...]}, points as GestureBehaviour passes
// them (screen x, negated screen y).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class GestureLibrary
{
    internal readonly List<Gesture> templates = new List<Gesture>();

    public GestureLibrary(string libraryName, bool forceCopy)
    {
        // forceCopy makes the original refresh its writable copy of the library; the stand-in
        // keeps no copy and always reads the Resources file, so it changes nothing here.
        TextAsset asset = Resources.Load<TextAsset>(libraryName);
        if (asset == null)
            throw new FileNotFoundException("Gesture library not found in Resources: " + libraryName);

        using (JsonDocument doc = JsonDocument.Parse(asset.text))
        {
            foreach (JsonElement entry in doc.RootElement.GetProperty("gestures").EnumerateArray())
            {
                var points = new List<Vector2>();
                foreach (JsonElement p in entry.GetProperty("points").EnumerateArray())
                    points.Add(new Vector2(p[0].GetSingle(), p[1].GetSingle()));
                templates.Add(new Gesture(points, entry.GetProperty("name").GetString()));
            }
        }
    }
}
