/*
 * Runs the library screen, which has two parts. The first is a row of tabs that switches between
 * the glossary, tutorial and news sub-panels. The second is a glossary of category buttons plus
 * the unit entries of the selected category, both built from libraryData. Category buttons are
 * created in Start, and then the first child of categoryGrid is selected. Selecting a category
 * takes the previous category's units out of the grid and hides them, then shows the new
 * category's units, creating each one only the first time it is needed. A static instance, set in
 * Awake, lets the static OnClicCategory pass a category click to this panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using SolleTia.BackEnd;

namespace UI.UGUI
{
    public partial class LibraryPanel : MonoBehaviour 
    {
        /// <summary>
        /// Inspector-edited description of one glossary category. Its category field is filled at
        /// runtime with the button created for it, and that button is how FindCategory matches a
        /// click back to this description.
        /// </summary>
        [Serializable]
        public class LibraryCategorySpecification
        {
            public string name;
            public string sortingName;
            public LibraryUnitSpecification[] units;
            [HideInInspector]
            public LibraryCategory category;
        }

        [Serializable]
        public partial class LibraryUnitSpecification
        {
            public string name;
            public string sortingName;
            public string description;
            public GameObject imagePrefab;
            public bool subCategory;
            [Header(@"Для некоторых айтемов нужно вручную подвнуть спрайт")]
            public bool useCustomOffcet;
            /// <summary>
            /// Added to the new unit's localPosition only when useCustomOffcet is true, and only
            /// when the unit is created. A reused unit keeps the already shifted position.
            /// </summary>
            public Vector3 customImageOffcet;
            /// <summary>
            /// Holds the LibraryUnit built for this entry once its category has been opened. A
            /// non-null value makes CreateUnits reuse that unit instead of building another.
            /// </summary>
            [HideInInspector]
            public LibraryUnit unit;
        }

        public GameObject categoryPrefab;
        public GameObject categoryGrid;

        public GameObject unitPrefab;
        public GameObject unitGrid;

        public LibraryData libraryData;

        public GameObject tutorialPanel;
        public Button tutorialBtn;

        public GameObject glossaryPanel;
        public Button glossaryBtn;

        public GameObject newsPanel;
        public Button newsBtn;

        public Button socialButton;

        public float btnScaleDuration = 0.25f;

        [SerializeField] [UsedImplicitly]
        private ForceScrollOnEnable forceScroll;

        public GameObject newTitleNewsIndicator;

        /// <summary>
        /// Set in Awake. The static OnClicCategory depends on it, so category clicks reach only the
        /// most recently awakened LibraryPanel.
        /// </summary>
        private static LibraryPanel instance;

        /// <summary>
        /// The category whose units are currently in unitGrid. It is null before the first
        /// selection, and after a click on a button that FindCategory cannot match.
        /// </summary>
        private LibraryCategorySpecification selectedCategory;

        /// <summary>
        /// Static entry point for category clicks; it forwards the click to the panel stored in
        /// instance.
        /// </summary>
        public static void OnClicCategory(LibraryCategory cat)
        {
            instance.OnClicCategoryImpl(cat);
        }

        /// <summary>
        /// Hides the currency display while the library is open; OnDisable shows it again. Then
        /// opens the glossary tab and refreshes the unread-news marker.
        /// </summary>
        private void OnEnable()
        {
            CurrencyDisplay.Showed = false;

            OnGlossary();
            // Runs the scaling again with a duration of 0 after OnGlossary started it with
            // btnScaleDuration. This way the tab buttons take their glossary-selected scales
            // without the animated change when the panel opens.
            ChangeButtonScales(0, glossaryBtn.gameObject);

            newTitleNewsIndicator.SetActive(PlayFabTitleNewsCtrl.HasUnreadedNews());
        }

        protected void OnDisable()
        {
            CurrencyDisplay.Showed = true;
        }

        public void OnBack()
        {
            WindowManager.PopCurrentPanel();
        }

        public void OnTutorial()
        {
            glossaryPanel.SetActive(false);
            tutorialPanel.SetActive(true);
            newsPanel.SetActive(false);
            ChangeButtonScales( btnScaleDuration, tutorialBtn.gameObject);
        }

        public void OnGlossary()
        {
            tutorialPanel.SetActive(false);
            glossaryPanel.SetActive(true);
            newsPanel.SetActive(false);
            ChangeButtonScales( btnScaleDuration, glossaryBtn.gameObject);
            // The glossary scroll view goes back to the top every time the glossary tab is shown.
            forceScroll.ForceScroll(ForceScrollOnEnable.ScrollOption.Top);
        }

        public void OnNews()
        {
            tutorialPanel.SetActive(false);
            glossaryPanel.SetActive(false);
            newsPanel.SetActive(true);
            ChangeButtonScales( btnScaleDuration, newsBtn.gameObject);
            // The unread marker is checked again after the news panel becomes active, not only in
            // OnEnable.
            newTitleNewsIndicator.SetActive(PlayFabTitleNewsCtrl.HasUnreadedNews());
        }
        
        public void OnSocial()
        {
            // Social does not switch sub-panels. It pushes a separate panel through WindowManager
            // and only rescales the tab buttons.
            WindowManager.PushPanel(PanelType.SocialboardPanel, false, null);
            ChangeButtonScales( btnScaleDuration, socialButton.gameObject);
        }

        private void Awake()
        {
            instance = this;
        }

        private void Start() 
        {
            CreateCategories();
            // Selects the first button under categoryGrid, after CreateCategories has added and
            // sorted the buttons. categoryGrid must therefore have at least one child at this
            // point.
            OnClicCategoryImpl(categoryGrid.transform.GetChild(0).GetComponent<LibraryCategory>());    
        }

        private void CreateCategories()
        {
            foreach (LibraryCategorySpecification cat in libraryData.categories)
            {
                // Skips specifications that already have a button, so a second call adds no
                // duplicates.
                if (cat.category != null)
                {
                    continue;
                }

                GameObject catContainer = UIHelper.AddChild(categoryGrid, categoryPrefab);
                cat.category = catContainer.GetComponent<LibraryCategory>();
                cat.category.SetName(cat.name, cat.sortingName);
                cat.category.Selection = false;
            }

            // Sorting runs only after every button has had its name set.
            categoryGrid.SortChilds();
        }

        /// <summary>
        /// Linear search that matches by reference against the button stored on each specification.
        /// Returns null when no specification owns the given button.
        /// </summary>
        private LibraryCategorySpecification FindCategory(LibraryCategory cat)
        {
            foreach (LibraryCategorySpecification category in libraryData.categories)
            {
                if (category.category == cat)
                    return category;
            }
            
            
            return null;
        }

        private void CreateUnits(LibraryCategorySpecification cat)
        {
            foreach (LibraryUnitSpecification unit in cat.units)
            {
                // An existing unit is taken back from where RemoveUnits parked it: it is
                // reparented into the grid, activated, and given its divider line again.
                if (unit.unit != null)
                {
                    unit.unit.transform.parent = unitGrid.transform;
                    unit.unit.gameObject.SetActive(true);
                    unit.unit.ShowLine = true;
                }
                else
                {
                    GameObject unitContainer = UIHelper.AddChild(unitGrid.gameObject, unitPrefab);

                    unit.unit = unitContainer.GetComponent<LibraryUnit>();
                    unit.unit.SetName(unit.name, unit.sortingName);
                    unit.unit.SetImage(unit.imagePrefab, unit.subCategory);
                    unit.unit.ShowLine = true;
                    // IconHandler is null when the unit has no image. In that case uniqueName is
                    // null and SetDescription receives no item id.
                    string uniqueName = unit.unit?.IconHandler?.GetUniqueName();
                    unit.unit.SetDescription(unit.description, uniqueName);
                    
                    if (unit.useCustomOffcet)
                    {
                        unit.unit.transform.localPosition += unit.customImageOffcet;
                    }
                }
            }

            // Sorted after all units are back in the grid, because RemoveUnits moved them out and
            // the order they come back in is not kept.
            unitGrid.SortChilds();
        }

        /// <summary>
        /// Units are never destroyed here. Each built unit is moved under this panel's own
        /// transform and deactivated, which removes it from unitGrid's children but keeps it for
        /// CreateUnits to reuse. Entries whose unit was never built are skipped.
        /// </summary>
        private void RemoveUnits(LibraryCategorySpecification cat)
        {
            foreach (LibraryUnitSpecification unit in cat.units)
            {
                if (unit.unit == null)
                {
                    continue;
                }
                
                unit.unit.transform.parent=this.transform;
                unit.unit.gameObject.SetActive(false);
            }
        }

        private void OnClicCategoryImpl(LibraryCategory cat)
        {
            // The previous category's units leave the grid, and its button is deselected, before
            // the new lookup. If the lookup then fails, no category is selected and no library
            // units are in the grid.
            if (selectedCategory != null)
            {
                RemoveUnits(selectedCategory);
                selectedCategory.category.Selection = false;
            }
            
            selectedCategory = FindCategory(cat);
            
            if (selectedCategory == null)
            {
                return;
            }
            
            selectedCategory.category.Selection = true;
            
            CreateUnits(selectedCategory);

            // The scroll view returns to the top after each category change.
            forceScroll.ForceScroll(ForceScrollOnEnable.ScrollOption.Top);
        }

        /// <summary>
        /// Every tab button other than selectedButton is tweened to deselectScale over duration,
        /// and selectedButton, when given, is tweened to selectScale. Passing null deselects all
        /// four buttons.
        /// </summary>
        private void ChangeButtonScales( float duration, GameObject selectedButton = null)
        {
            if (selectedButton != glossaryBtn.gameObject)
                ScaleTweenerReplace.Begin(glossaryBtn.gameObject, duration, deselectScale);

            if (selectedButton != newsBtn.gameObject)
                ScaleTweenerReplace.Begin(newsBtn.gameObject, duration, deselectScale);

            if (selectedButton != socialButton.gameObject)
                ScaleTweenerReplace.Begin(socialButton.gameObject, duration, deselectScale);

            if (selectedButton != tutorialBtn.gameObject)
                ScaleTweenerReplace.Begin(tutorialBtn.gameObject, duration, deselectScale);

            if (selectedButton != null)
                ScaleTweenerReplace.Begin(selectedButton, duration, selectScale);
        }
    }
}
