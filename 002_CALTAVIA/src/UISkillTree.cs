/*
 * Lays out a three-column tree of research or hero-skill entries from a TreeStructureDefinition
 * under RootElement. Start calls ExecuteRebuild, which restarts a coroutine. The coroutine clears
 * the root and instantiates the prefab once for each non-empty cell, applying that cell's offset
 * and arrow configuration. It yields a frame after every fifth row, then sets the scroll widget's
 * height from the row count. IsFinishedBuildingTree stays false until the last row is placed.
 */
using System.Collections;
using UnityEngine;

public class UISkillTree : MonoBehaviour
{
    public TreeStructureDefinition TreeStructure;
    public GameObject EntryPrefab;
    public GameObject RootElement;
    public UIWidget ScrollElement;
    public bool IsFinishedBuildingTree { get; private set; }

    public float EntryHeight;
    public float EntryWidth;

    public bool ActiveHeroSkills;

    private Vector2 GetLocalPositionForEntry(int row, int column)
    {
        // Columns 1 to 3 map to -1, 0 and +1 entry widths, centring column 2, and rows grow
        // downward. Example: row 3, column 1, with width 100 and height 80, gives (-100, -240).
        var x = (column - 2) * EntryWidth;
        var y = row * -EntryHeight;
        return new Vector2(x, y);
    }

    void Start()
    {
        ExecuteRebuild();
    }

    private IEnumerator RebuildTree()
    {
        IsFinishedBuildingTree = false;
        RootElement.transform.Clear();

        for (var i = 0; i < TreeStructure.Rows.Length; i++)
        {
            TreeStructureDefinition.TreeRow entry = TreeStructure.Rows[i];

            CreateEntriesForRow(entry.Column1, i, 1, entry.Column1Offset, entry.Column1Arrow);
            CreateEntriesForRow(entry.Column2, i, 2, entry.Column2Offset, entry.Column2Arrow);
            CreateEntriesForRow(entry.Column3, i, 3, entry.Column3Offset, entry.Column3Arrow);
            
            // Yields after rows 0, 5, 10 and so on, spreading instantiation across frames.
            if (i % 5 == 0)
                yield return null;
        }

        ScrollElement.height = Mathf.FloorToInt(TreeStructure.Rows.Length * EntryHeight);
        IsFinishedBuildingTree = true;
    }

    private void CreateEntriesForRow(string entry, int row, int column, Vector2 offset, ArrowConnectionConfiguration[] arrows)
    {
        if (!string.IsNullOrEmpty(entry))
        {
            var newEntry = NGUITools.AddChild(RootElement, EntryPrefab);

            // The prefab decides the kind of entry. A UIResearchEntry receives a research key;
            // otherwise the prefab must carry a UIHeroActiveSkillItem.
            var resEntry = newEntry.GetComponent<UIResearchEntry>();
            if (resEntry != null)
                resEntry.ResearchKey = entry;
            else
            {
                var skillEntry = newEntry.GetComponent<UIHeroActiveSkillItem>();
                skillEntry.SkillKey = entry;
            }

            newEntry.transform.localPosition = GetLocalPositionForEntry(row, column) + offset;

            var arrowScript = newEntry.GetComponent<UIArrowConnection>();
            arrowScript.SetConfiguration(arrows);
        }
    }

    [ContextMenu("Rebuild Now")]
    private void ExecuteRebuild()
    {
        // Stopping first keeps a rebuild from the context menu from interleaving with an
        // unfinished one.
        StopAllCoroutines();
        StartCoroutine(RebuildTree());
    }
}
