/*
 * Shows a Dropdown as a native Spinner. OnElementChanged creates the spinner once, moves the
 * selection handler from the old element to the new one, and fills an adapter from Items.
 * OnElementPropertyChanged rebuilds the adapter on ItemsSource changes and moves the selection on
 * SelectedIndex changes. Spinner picks flow back through OnItemSelected into the element.
 */
[assembly: ExportRenderer(typeof(Dropdown), typeof(DalvoZo.Droid.Renderers.DropdownRenderer))]
namespace DalvoZo.Droid.Renderers;

public sealed class DropdownRenderer : ViewRenderer<Dropdown, Spinner>
{
    private Spinner? spinner;

    public DropdownRenderer()
        : base(Android.App.Application.Context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Dropdown> e)
    {
        base.OnElementChanged(e);

        if (Context is null)
        {
            return;
        }

        if (Control is null)
        {
            spinner = new Spinner(Context);
            SetNativeControl(spinner);
        }

        if (e.OldElement is not null)
        {
            // Unhooking before hooking again keeps one handler on the control when the element is
            // swapped.
            Control!.ItemSelected -= OnItemSelected;
        }

        if (e.NewElement is null)
        {
            return;
        }

        Dropdown element = e.NewElement;
        Control!.Adapter = new ArrayAdapter(Context, Android.Resource.Layout.SimpleSpinnerItem, new List<string>(element.Items));

        // -1 means nothing is chosen, so the spinner keeps its default position.
        if (element.SelectedIndex != -1)
        {
            Control.SetSelection(element.SelectedIndex);
        }

        Control.ItemSelected += OnItemSelected;
    }

    protected override void OnElementPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if(Context is null)
        {
            base.OnElementPropertyChanged(sender, e);

            return;
        }

        Dropdown element = Element;

        if (e.PropertyName == Dropdown.ItemsSourceProperty.PropertyName)
        {
            Control!.Adapter = new ArrayAdapter(Context, Android.Resource.Layout.SimpleSpinnerItem, new List<string>(element.Items));
        }

        if (e.PropertyName == Dropdown.SelectedIndexProperty.PropertyName)
        {
            Control!.SetSelection(element.SelectedIndex);
        }

        base.OnElementPropertyChanged(sender, e);
    }

    private void OnItemSelected(object? sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
    {
        Dropdown? model = Element;

        if(model is null)
        {
            return;
        }

        // Writing SelectedIndex can raise its property change, which calls SetSelection with the
        // same position.
        model.SelectedIndex = e.Position;
        model.OnItemSelected(e.Position);
    }
}
