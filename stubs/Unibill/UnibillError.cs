// Stand-in for the Unibill SDK's initialisation error codes; its initialisation never fails here.
public enum UnibillError
{
}
