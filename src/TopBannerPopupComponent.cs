/*
 * Builds a two-pane picker: a vertical list of category buttons and a four-column grid of header
 * buttons for the clicked category, joined by explicit navigation links. Start fills the category
 * and header tables, then creates the category buttons and clicks the first, which fills the grid.
 * Focusing a header shows its preview sprite; clicking it, or calling SelectBanner, reports the
 * header type's name through OnSelect. Header buttons are pooled and reused when the category
 * changes, with leftovers hidden. WaitForClose lets a caller yield until the popup is destroyed.
 */
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Business;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Assets.Scripts.Components.LoadMedia;
using Button = UnityEngine.UI.Button;

public class TopBannerPopupComponent : MonoBehaviour
{
    /// <summary>
    /// Receives the chosen header type's enum name from a header click or from SelectBanner.
    /// </summary>
    public Action<string> OnSelect;

    [SerializeField]
    private Image _previewImage;

    [SerializeField]
    private VerticalLayoutGroup _categoryPannel;
    /// <summary>
    /// Cloned once per category; each clone needs a CustomButton and a
    /// TopBannerCategoryButtonComponent.
    /// </summary>
    [SerializeField]
    private GameObject _categoryButtonTemplate;

    /// <summary>
    /// Parents each header clone and is also handed to it as its grid handler.
    /// </summary>
    [SerializeField]
    private LayoutGridHandler _headersPannel;
    [SerializeField]
    private GameObject _headerButtonTemplate;

    [SerializeField]
    private Color _selectedBorderColor;
    [SerializeField]
    private Color _categoryBackgroundColor;
    [SerializeField]
    private Color _bodyBackgroundColor;

    [SerializeField]
    private Button _exitButton;

    /// <summary>
    /// Last clicked category; first-column headers link Left back to it.
    /// </summary>
    private CustomButton _selectedCategory;
    /// <summary>
    /// Last focused header, read by SelectBanner.
    /// </summary>
    private CustomButton _selectedHeader;

    /// <summary>
    /// A button's position in this list is used as the index into _categories.
    /// </summary>
    private List<CustomButton> _categoryElements;
    /// <summary>
    /// Pool of header buttons, only grown; the first N are active for a category with N headers.
    /// </summary>
    private List<CustomButton> _headerElements;

    /// <summary>
    /// Set in OnDestroy and polled by WaitForClose.
    /// </summary>
    private bool _isDisposed = false;

    /// <summary>
    /// Header grid width; index i sits at column i % 4, row i / 4, e.g. index 9 is column 1, row 2.
    /// </summary>
    private int _columnsCount = 4;
    private int _rowsCount = 7;

    /// <summary>
    /// Picks which single link SetNavigation overwrites.
    /// </summary>
    private enum Direction
    {
        Up,
        Left,
        Down,
        Right
    }

    private void Start()
    {
        // Must run first: the panel iterates _headers and its first click looks up header arrays.
        InitDictionaries();
        InitCategoriesPanel();
    }

    /// <summary>
    /// Category names in display order; button indexes are mapped through this list to keys of
    /// _headers.
    /// </summary>
    private List<string> _categories;
    // category name -> header types
    private Dictionary<string, AdditionalItemType[]> _headers;

    public void InitDictionaries()
    {
        _categories = new List<string>
        {
            "Format",
            "Version",
            "Discs",
            "Streaming",
            "Studios",
            "Technical",
            "Various"
        };

        // Keys must match the names in _categories exactly, since lookups go through
        // _headers[_categories[i]].
        _headers = new Dictionary<string, AdditionalItemType[]>();

        // Each array lists one category's header types in grid order, four per row; the largest
        // hold 28 entries, filling seven rows.
        _headers.Add("Format", new []
        {
            (AdditionalItemType)12, (AdditionalItemType)58, (AdditionalItemType)53, (AdditionalItemType)71,
            (AdditionalItemType)72, (AdditionalItemType)73, (AdditionalItemType)74, (AdditionalItemType)75,
            (AdditionalItemType)76, (AdditionalItemType)77, (AdditionalItemType)78, (AdditionalItemType)79,
            (AdditionalItemType)80, (AdditionalItemType)13, (AdditionalItemType)54, (AdditionalItemType)55,
            (AdditionalItemType)81, (AdditionalItemType)82, (AdditionalItemType)83, (AdditionalItemType)84,
            (AdditionalItemType)57, (AdditionalItemType)85, (AdditionalItemType)59, (AdditionalItemType)60,
            (AdditionalItemType)31, (AdditionalItemType)32, (AdditionalItemType)33, (AdditionalItemType)61
        });

        _headers.Add("Version", new[]
        {
            (AdditionalItemType)14, (AdditionalItemType)95, (AdditionalItemType)23, (AdditionalItemType)25,
            (AdditionalItemType)27, (AdditionalItemType)28, (AdditionalItemType)29, (AdditionalItemType)30,
            (AdditionalItemType)34, (AdditionalItemType)96, (AdditionalItemType)36, (AdditionalItemType)37,
            (AdditionalItemType)38, (AdditionalItemType)39, (AdditionalItemType)98, (AdditionalItemType)41,
            (AdditionalItemType)43, (AdditionalItemType)44, (AdditionalItemType)45, (AdditionalItemType)46,
            (AdditionalItemType)47, (AdditionalItemType)48, (AdditionalItemType)49, (AdditionalItemType)50,
            (AdditionalItemType)51, (AdditionalItemType)52
        });

        _headers.Add("Discs", new[]
        {
            (AdditionalItemType)68, (AdditionalItemType)86, (AdditionalItemType)87, (AdditionalItemType)88,
            (AdditionalItemType)89, (AdditionalItemType)90, (AdditionalItemType)91, (AdditionalItemType)92,
            (AdditionalItemType)93, (AdditionalItemType)94, (AdditionalItemType)2, (AdditionalItemType)3,
            (AdditionalItemType)4, (AdditionalItemType)5, (AdditionalItemType)6, (AdditionalItemType)7,
            (AdditionalItemType)8, (AdditionalItemType)9, (AdditionalItemType)10, (AdditionalItemType)11,
            (AdditionalItemType)1, (AdditionalItemType)15, (AdditionalItemType)16, (AdditionalItemType)17,
            (AdditionalItemType)18, (AdditionalItemType)19, (AdditionalItemType)20, (AdditionalItemType)21
        });

        _headers.Add("Streaming", new[]
        {
            (AdditionalItemType)127, (AdditionalItemType)128, (AdditionalItemType)129, (AdditionalItemType)130,
            (AdditionalItemType)131, (AdditionalItemType)132, (AdditionalItemType)133, (AdditionalItemType)134,
            (AdditionalItemType)135, (AdditionalItemType)136, (AdditionalItemType)137, (AdditionalItemType)138,
            (AdditionalItemType)139, (AdditionalItemType)140, (AdditionalItemType)141, (AdditionalItemType)142,
            (AdditionalItemType)143, (AdditionalItemType)144, (AdditionalItemType)145, (AdditionalItemType)146,
            (AdditionalItemType)147, (AdditionalItemType)148, (AdditionalItemType)149, (AdditionalItemType)150
        });

        _headers.Add("Studios", new[]
        {
            (AdditionalItemType)99, (AdditionalItemType)100, (AdditionalItemType)101, (AdditionalItemType)102,
            (AdditionalItemType)103, (AdditionalItemType)104, (AdditionalItemType)105, (AdditionalItemType)106,
            (AdditionalItemType)107, (AdditionalItemType)108, (AdditionalItemType)109, (AdditionalItemType)110,
            (AdditionalItemType)111, (AdditionalItemType)112, (AdditionalItemType)113, (AdditionalItemType)114,
            (AdditionalItemType)115, (AdditionalItemType)116, (AdditionalItemType)117, (AdditionalItemType)118,
            (AdditionalItemType)119, (AdditionalItemType)120, (AdditionalItemType)121, (AdditionalItemType)122,
            (AdditionalItemType)123, (AdditionalItemType)124, (AdditionalItemType)125, (AdditionalItemType)126
        });

        _headers.Add("Technical", new[]
        {
            (AdditionalItemType)156, (AdditionalItemType)157, (AdditionalItemType)158, (AdditionalItemType)159,
            (AdditionalItemType)160, (AdditionalItemType)161, (AdditionalItemType)162, (AdditionalItemType)163,
            (AdditionalItemType)164, (AdditionalItemType)165, (AdditionalItemType)166, (AdditionalItemType)167,
            (AdditionalItemType)168, (AdditionalItemType)169, (AdditionalItemType)170, (AdditionalItemType)171,
            (AdditionalItemType)172, (AdditionalItemType)173, (AdditionalItemType)174, (AdditionalItemType)175,
            (AdditionalItemType)176, (AdditionalItemType)177, (AdditionalItemType)178, (AdditionalItemType)179,
            (AdditionalItemType)180, (AdditionalItemType)181, (AdditionalItemType)182, (AdditionalItemType)183
        });

        // 17 entries give four full rows and a single button on a fifth.
        _headers.Add("Various", new[]
        {
            (AdditionalItemType)151, (AdditionalItemType)56, (AdditionalItemType)152, (AdditionalItemType)22,
            (AdditionalItemType)24, (AdditionalItemType)63, (AdditionalItemType)26, (AdditionalItemType)64,
            (AdditionalItemType)153, (AdditionalItemType)65, (AdditionalItemType)154, (AdditionalItemType)66,
            (AdditionalItemType)35, (AdditionalItemType)40, (AdditionalItemType)42, (AdditionalItemType)155,
            (AdditionalItemType)67
        });
    }

    /// <summary>
    /// Creates one category button per entry in _headers, each linked vertically to the one before,
    /// then closes the loop and clicks the first.
    /// </summary>
    public void InitCategoriesPanel()
    {
        _categoryElements = new List<CustomButton>();

        int i = 0;
        foreach (var category in _headers)
        {
            CustomButton instanciatedButton = InstanciateCategoryButton(i, category.Key);
            // Must be added before the next button is created, since that button reads
            // _categoryElements[index - 1] for its Up link.
            _categoryElements.Add(instanciatedButton);
            ++i;
        }

        // With seven categories, Up on the first wraps to the seventh and Down on the seventh
        // wraps to the first.
        SetNavigation(Direction.Up, _categoryElements[0], _categoryElements[i - 1]);
        SetNavigation(Direction.Down, _categoryElements[i - 1], _categoryElements[0]);

        // Selects the first category and fills the header grid before any user input.
        _categoryElements[0].gameObject.GetComponent<CustomButton>().Click();
    }

    /// <summary>
    /// Clones the category template under the panel, labels and indexes it, hooks focus and click
    /// handlers, and links it vertically to the previous button.
    /// </summary>
    private CustomButton InstanciateCategoryButton(int index, string categoryName)
    {
        GameObject newCategoryButton = Instantiate(_categoryButtonTemplate, _categoryPannel.transform);
        CustomButton categoryCustomButtonComp = newCategoryButton.GetComponent<CustomButton>();
        var categoryButtonComp = newCategoryButton.GetComponent<TopBannerCategoryButtonComponent>();

        //
        // Initialisation

        newCategoryButton.name = categoryName + "Button";
        categoryCustomButtonComp.SetText(categoryName);
        categoryCustomButtonComp.SetIndex(index);

        //
        // Event Callback

        categoryCustomButtonComp.OnSelected += delegate
        {
            // Focus changes only the border, while the background marks the clicked category, so
            // the two are shown independently.
            categoryButtonComp.SetBorderColor(_selectedBorderColor);
        };

        categoryCustomButtonComp.OnDeselected += delegate
        {
            categoryButtonComp.SetBorderColorToBackgroundColor();
        };

        categoryCustomButtonComp.OnClick += delegate (int buttonIndex)
        {
            // A different previously clicked category is reset with the category background color;
            // clicking the same one again keeps its highlight.
            if (_selectedCategory != null && _selectedCategory != categoryCustomButtonComp)
            {
                _selectedCategory.GetComponent<TopBannerCategoryButtonComponent>().SetColors(_categoryBackgroundColor);
            }

            categoryButtonComp.SetBackgroundColor(_bodyBackgroundColor);

            // Must be set before LoadHeadersButtons, which links first-column headers Left to
            // _selectedCategory.
            _selectedCategory = categoryCustomButtonComp;

            // The index the click reports is used to pick the category name from _categories.
            LoadHeadersButtons(buttonIndex);

        };

        //
        // Navigation

        Navigation nav = categoryCustomButtonComp.navigation;
        {
            // Explicit mode so only the links set in this class take effect.
            nav.mode = Navigation.Mode.Explicit;
        }

        newCategoryButton.SetActive(true);

        // The first button gets no Up link here; InitCategoriesPanel adds the wrap-around once all
        // buttons exist.
        if (index != 0)
        {
            nav.selectOnUp = _categoryElements[index - 1];
            SetNavigation(Direction.Down, _categoryElements[index - 1], categoryCustomButtonComp);
        }

        categoryCustomButtonComp.navigation = nav;

        return categoryCustomButtonComp;
    }

    /// <summary>
    /// Fills the grid for one category: reuses or creates a button per header, sets its label and
    /// links, points each category Right at a header row, and hides buttons left over from a longer
    /// previous category.
    /// </summary>
    public void LoadHeadersButtons(int categoryIndex)
    {
        if (_headerElements == null)
        {
            _headerElements = new List<CustomButton>();
        }

        int count = 0;
        foreach (AdditionalItemType header in _headers[_categories[categoryIndex]])
        {
            // Buttons are requested in ascending index order, so when index n is linked, buttons n
            // - 1 and n - 4 already exist in the pool.
            var headerButtonComp = GetHeaderButtonComponentAtIndex(count);

            InitButtonValues(headerButtonComp, count, header);
            InitButtonNavigation(headerButtonComp, count);

            if (count == 0)
            {
                SetNavigation(Direction.Right, _selectedCategory, headerButtonComp);
            }

            count++;
        }

        //
        // Add navigation from each category to the matching header row
        for (int indexCategory = 0; indexCategory < _categoryElements.Count; ++indexCategory)
        {
            // Category i points Right at the first header of row i, e.g. category 2 goes to header
            // 8.
            int maxCountOfHeader = indexCategory * _columnsCount;
            int headerCount = _headers[_categories[categoryIndex]].Length;

            // If the grid is shorter, the link goes to the first header of the last row, e.g. 17
            // headers and category 5 give 17 - (16 % 4) - 1 = 16; with zero headers the previous
            // link is left unchanged.
            if (headerCount > maxCountOfHeader)
            {
                // if the row exists
                SetNavigation(Direction.Right, _categoryElements[indexCategory], _headerElements[maxCountOfHeader]);
            }
            else if (headerCount > 0)
            {
                // else first element of last row
                SetNavigation(Direction.Right, _categoryElements[indexCategory], _headerElements[headerCount - ((headerCount - 1) % _columnsCount) - 1]);
            }
        }

        // Hide unused buttons (previous selection only)
        ClearHeadersFromIndex(count);
    }

    /// <summary>
    /// Deactivates pooled buttons from index onward, e.g. switching from 28 to 17 headers hides
    /// indexes 17 to 27; InitButtonValues reactivates them when they are reused.
    /// </summary>
    private void ClearHeadersFromIndex(int index)
    {
        if (index >= _headerElements.Count)
        {
            return;
        }

        List<CustomButton> filteredList = _headerElements.GetRange(index, _headerElements.Count - index);

        foreach (CustomButton headerButtonComp in filteredList)
        {
            headerButtonComp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the pooled button at index, or clones a new one placed at x = (index % 4) * 2 and y
    /// = index / 4, e.g. index 6 gets x 4, y 1.
    /// </summary>
    private CustomButton GetHeaderButtonComponentAtIndex(int index)
    {
        CustomButton headerButtonComp = null;

        if (index < _headerElements.Count)
        {
            headerButtonComp = _headerElements[index];
        }
        else
        {
            GameObject newHeaderButton = Instantiate(_headerButtonTemplate, _headersPannel.transform);
            headerButtonComp = newHeaderButton.GetComponent<CustomButton>();

            var headerElement = newHeaderButton.GetComponent<LayoutGridElement>();
            headerElement.RelativePosition.x = (index % _columnsCount) * 2;
            headerElement.RelativePosition.y = (index / _columnsCount);
            headerElement.Handler = _headersPannel;
            headerElement.RegisterToHandler();

            // Because indexes arrive in ascending order, the new button lands at position index in
            // the pool.
            _headerElements.Add(headerButtonComp);

        }

        return headerButtonComp;
    }

    /// <summary>
    /// Sets this header's Left and Up links and the matching Right and Down links on its
    /// neighbours; its own Right and Down are set only when a later button links back to it.
    /// </summary>
    private void InitButtonNavigation(CustomButton headerButtonComp, int index)
    {
        Navigation nav = headerButtonComp.navigation;
        {
            nav.mode = Navigation.Mode.Explicit;
        }

        // First-column headers, e.g. indexes 0, 4 and 8, lead Left back to the clicked category.
        if ((index % _columnsCount) == 0)
        {
            nav.selectOnLeft = _selectedCategory;
        }
        else
        {
            nav.selectOnLeft = _headerElements[index - 1];

            SetNavigation(Direction.Right, _headerElements[index - 1], headerButtonComp);
        }

        if (index < _columnsCount)
        {
            // The top row has no Up target.
            nav.selectOnUp = null;
        }
        else
        {
            nav.selectOnUp = _headerElements[index - _columnsCount];
            SetNavigation(Direction.Down, _headerElements[index - _columnsCount], headerButtonComp);
        }

        headerButtonComp.navigation = nav;
    }

    /// <summary>
    /// Overwrites one direction of source's navigation and keeps the other three; Navigation is a
    /// struct, so the edited copy must be assigned back.
    /// </summary>
    private void SetNavigation(Direction direction, Selectable source, Selectable destination)
    {
        Navigation nav = source.navigation;

        switch (direction)
        {
            case Direction.Up:
                nav.selectOnUp = destination;
                break;

            case Direction.Left:
                nav.selectOnLeft = destination;
                break;

            case Direction.Down:
                nav.selectOnDown = destination;
                break;

            case Direction.Right:
                nav.selectOnRight = destination;
                break;

            default:
                break;
        }

        source.navigation = nav;
    }

    /// <summary>
    /// Looks up the header's display data by its enum name, labels and indexes the button, attaches
    /// focus and click handlers, and activates it.
    /// </summary>
    private void InitButtonValues(CustomButton headerButtonComp, int index, AdditionalItemType header)
    {
        var tech = MediaDictionary.AdditionalItemTypeList[header.ToString()];
        headerButtonComp.SetText(tech.DisplayName);
        headerButtonComp.SetIndex(index);
        // Runs before the focus handler is added because the button may be a pooled one already
        // set up for another category.
        headerButtonComp.ResetOnSelected();
        headerButtonComp.OnSelected += delegate
        {
            _selectedHeader = headerButtonComp;

            // Focusing another header stops any pending preview load before starting a new one.
            if (_loadingImageCoroutine != null)
            {
                StopCoroutine(_loadingImageCoroutine);
            }
            _loadingImageCoroutine = StartCoroutine(LoadHeaderImage(tech));
        };
        headerButtonComp.OnClick += delegate (int headerIndex)
        {
            // The index the click reports is looked up in the currently clicked category's array.
            int categoryIndex = _categoryElements.IndexOf(_selectedCategory);
            string parent = _categories[categoryIndex];

            OnSelect?.Invoke(_headers[parent][headerIndex].ToString());
            // Destroying the popup after reporting also lets WaitForClose finish.
            Destroy(this.gameObject);
        };

        headerButtonComp.gameObject.SetActive(true);
    }

    private Coroutine _loadingImageCoroutine;
    /// <summary>
    /// Loads the preview sprite from the themes headers resource folder by the logo's sprite name
    /// and shows it, all before the first yield.
    /// </summary>
    private IEnumerator LoadHeaderImage(TechnicalLogo logo)
    {
        Debug.LogError("Loading image : " + logo.DisplayName + ", Sprite name : " + logo.SpriteName);

        {
            Sprite loadedLogo = ZappitiBusiness.Instance.GetSpriteFromResource("component/Themes/Headers/" + logo.SpriteName);
            _previewImage.sprite = loadedLogo;
        }

        yield break;
    }

    public void Init(AdditionalItemType additionalItem)
    {

    }

    /// <summary>
    /// Reports the type name of the focused header, so it fails if no header has been focused
    /// yet.
    /// </summary>
    public void SelectBanner()
    {
        int categoryIndex = _categoryElements.IndexOf(_selectedCategory);
        // A header's position in the pool equals its position in the current category's array, so
        // it can index that array directly.
        int headerIndex = _headerElements.IndexOf(_selectedHeader);

        OnSelect?.Invoke(_headers[_categories[categoryIndex]][headerIndex].ToString());

       // Unlike a header click, this hands focus away through the ViewComponent instead of
       // destroying the popup.
       gameObject.GetComponent<ViewComponent>().FocusOut();
    }

    private void OnDestroy()
    {
        _isDisposed = true;
    }

    /// <summary>
    /// Yields once per frame until OnDestroy has run, so a caller's coroutine can wait for the
    /// popup to close.
    /// </summary>
    public IEnumerator WaitForClose()
    {
        while (!_isDisposed)
        {
            yield return null;
        }
    }
}
