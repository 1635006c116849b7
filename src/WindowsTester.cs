/*
 * Builds a scrollable test menu with one button for each WindowType value. Pressing a button shows
 * that window through the app's WindowsController. If the scene has a BaseWindowTest for that
 * type, the test also runs on the window. Tests are collected in Start and buttons are created
 * once, on the first OnEnable. Handlers are attached in OnEnable and removed in OnDisable, so they
 * are never attached twice.
 */
using System.Collections.Generic;
using UnityEngine;
using WindowsTest;

public class WindowsTester : MonoBehaviour
{
    [SerializeField]
    private tk2dUIScrollableArea _area;

    [SerializeField]
    private Transform _content;

    [SerializeField]
    private Transform _windowPoint;

    [SerializeField]
    private GameObject _buttonPrefab;

    [SerializeField]
    private tk2dUIItem _exitButton;

    private WindowsController _windowsController;
    private List<string> _itemNames;
    private WindowsTestButton[] _buttons;
    private Vector3 _spawnPosition = new Vector3(0f,-71f,0f);
    private bool _initalized;

    private Dictionary<WindowType, BaseWindowTest> _tests;
    
    void Start()
    {
        _tests = new Dictionary<WindowType, BaseWindowTest>();
        
        var baseWindowTests = FindObjectsOfType<BaseWindowTest>();

        for (int i = 0; i < baseWindowTests.Length; i++)
        {
            // Dictionary.Add throws if two tests report the same window type.
            _tests.Add(baseWindowTests[i].GetWindowType(),baseWindowTests[i]);
        }
    }

    void OnEnable()
    {
        if (!_initalized)
        {
            _windowsController = AppController.GetInstance().WindowsController;
            _windowsController.SetWindowPoint(_windowPoint.position);
            _itemNames = new List<string>(System.Enum.GetNames(typeof(WindowType)));

            _buttons = new WindowsTestButton[_itemNames.Count];

            // Buttons are built from the last enum name to the first, so the last type sits at the
            // top and each later one sits 100 units lower. Labels are still numbered from 1 in
            // enum order.
            for (int i = _itemNames.Count - 1; i >= 0; i--)
            {
                GameObject item = Instantiate(_buttonPrefab);
                _buttons[i] = item.GetComponent<WindowsTestButton>();
                _buttons[i].Initalize((WindowType)System.Enum.Parse(typeof(WindowType), _itemNames[i]), (i + 1).ToString() + " " + _itemNames[i]);
                Transform tr = item.GetComponent<Transform>();
                tr.SetParent(_content);
                tr.localPosition = _spawnPosition;
                _spawnPosition += new Vector3(0f, -100f, 0f);
            }
            // _spawnPosition.y ends negative, so subtracting it extends the scroll length by the
            // height used; for example, three buttons leave y at -371 and add 371.
            _area.ContentLength -= _spawnPosition.y;

            _initalized = true;
        }

        if (_buttons != null)
        {
            foreach (WindowsTestButton button in _buttons)
            {
                button.OnButtonPressed += OnButtonPressed;
            }    
        }
        _exitButton.OnClickUIItem += OnExitButtonPressed;
    }

    void OnDisable()
    {
        foreach (WindowsTestButton button in _buttons)
        {
            button.OnButtonPressed -= OnButtonPressed;
        }
        _exitButton.OnClickUIItem -= OnExitButtonPressed;
    }

    private void OnExitButtonPressed(tk2dUIItem obj)
    {
        Application.LoadLevel("menu");
    }

    private void OnButtonPressed(WindowType type)
    {
        BaseWindow window = _windowsController.ShowWindow(type);

        // Window types with no registered test are only shown.
        if (_tests.ContainsKey(type))
        {
            _tests[type].RunTest(window);
        }
    }
}
