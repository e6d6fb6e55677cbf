using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Session
{
    /// <summary>
    /// Lists of the menu build their entries from a prefab, as the engine copies it: each copy has its own click
    /// event and label, and what a copy's script finds on its object is the copy's own.
    /// </summary>
    public class InstantiatedCopiesTests
    {
        [Fact]
        public void EachCopyOfAPrefabHasItsOwnEventsAndParts()
        {
            TestWorld.Reset();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var buttonPrefab = new GameObject("FriendButton");
            buttonPrefab.transform.SetParent(prefabs.transform);
            buttonPrefab.AddComponent<Button>();
            TestWorld.Child<Text>(buttonPrefab, "Label");
            var starPrefab = new GameObject("Star");
            starPrefab.transform.SetParent(prefabs.transform);
            starPrefab.AddComponent<Animator>();
            starPrefab.AddComponent<RankStarUIHandler>();
            var grid = new GameObject("Grid");

            // As ChooseFriendPanel.AddButton does for each entry.
            var clicked = new List<string>();
            foreach (var id in new[] { "friend-1", "friend-2" })
            {
                var entry = UIHelper.AddChild(grid, buttonPrefab);
                entry.GetComponentInChildren<Text>().text = id;
                entry.GetComponent<Button>().AddListener(b => clicked.Add(b.GetComponentInChildren<Text>().text));
            }
            var buttons = grid.GetComponentsInChildren<Button>();
            buttons[1].onClick.Invoke();

            // As RankUIHandler.ShowStars does for each position.
            var filled = UIHelper.AddChild(grid, starPrefab).GetComponent<RankStarUIHandler>();
            var empty = UIHelper.AddChild(grid, starPrefab).GetComponent<RankStarUIHandler>();
            filled.InstantFill();
            empty.InstantEmpty();

            Assert.Equal(new[] { "friend-2" }, clicked);
            Assert.Equal("", buttonPrefab.GetComponentInChildren<Text>(true).text);
            Assert.True(filled.GetComponent<Animator>().GetBool("hasStar"));
            Assert.False(empty.GetComponent<Animator>().GetBool("hasStar"));
            Assert.False(starPrefab.GetComponent<Animator>().GetBool("hasStar"));
        }
    }
}
