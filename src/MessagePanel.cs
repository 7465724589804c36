/*
 * Fills the header and message texts under a child "Panel" and activates the object; OK and Cancel
 * each call their attached delegate if one is set, otherwise BackStack.Pop.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePanel : MonoBehaviour
{
    public delegate void MessagePanelOkHandler( object sender, System.EventArgs e );
    public delegate void MessagePanelCancelHandler( object sender, System.EventArgs e );

    private Text headerText;
    private Text messageText;

    public MessagePanelOkHandler OnMessagePanelOk;
    public MessagePanelCancelHandler OnMessagePanelCancel;

    public void Show( string header, string message )
    {
        // Children are looked up on every call, so Panel, HeaderText and MessageText must exist,
        // or Find returns null and the next access throws.
        Transform panelTransform = transform.Find( "Panel" );

        headerText = panelTransform.Find( "HeaderText" ).GetComponent<Text>( );
        messageText = panelTransform.Find( "MessageText" ).GetComponent<Text>( );

        headerText.text = header;
        messageText.text = message;

        this.gameObject.SetActive( true );
    }

    public void Hide( )
    {
        this.gameObject.SetActive( false );
    }

    public void OK( )
    {
        // Only one branch runs, so an attached handler replaces the BackStack.Pop default instead
        // of adding to it.
        if( OnMessagePanelOk != null )
        {
            OnMessagePanelOk( this, new System.EventArgs( ) );
        }
        else
        {
            BackStack.Pop( );
        }
    }

    public void Cancel( )
    {
        if( OnMessagePanelCancel != null )
        {
            OnMessagePanelCancel( this, new System.EventArgs( ) );
        }
        else
        {
            BackStack.Pop( );
        }
    }
}
