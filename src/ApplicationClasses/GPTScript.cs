/*
 * Supplies JavaScript snippets, returned as strings, that put text into a chat site's input and
 * submit it, one script per site. Each script carries the marker ^Text^ where the prompt goes, and
 * replacing it is left to the caller. The first two scripts are interpolated verbatim strings with
 * no holes, so their doubled braces come out as single braces. The Copilot script is a plain
 * verbatim string, so its braces stay as written.
 */
using ApplicationClasses;
using MultiDocWebView.ApplicationClasses.GPT;
using System.Collections.Generic;

namespace MultiDocWebView.ApplicationClasses.GPT {

    public static class GPTChatScript {

        /// <summary>
        /// Gemini script: finds the editor by its class selector and sets its textContent to the
        /// marker. It then dispatches a bubbling Enter keydown followed by a keyup on that element
        /// to submit.
        /// </summary>
        public static string GetGemini() {
            return $@"
    function injectAndEnter() {{
        let textarea = document.querySelector('.ql-editor.textarea');
        textarea.textContent = '^Text^'; 

        // Simulate Enter key press
        let keyboardEvent = new KeyboardEvent('keydown', {{ 
            key: 'Enter', 
            keyCode: 13,
            bubbles: true,
            cancelable: true
        }});
        textarea.dispatchEvent(keyboardEvent); 

        let keyupEvent = new KeyboardEvent('keyup', {{ 
            key: 'Enter', 
            keyCode: 13,
            bubbles: true,
            cancelable: true
        }});
        textarea.dispatchEvent(keyupEvent); 
    }}
    injectAndEnter(); 
";
        }

        /// <summary>
        /// ChatGPT script: focuses #prompt-textarea, appends the marker to its textContent and
        /// fires a bubbling input event. After 500 ms it clicks the first send button found among
        /// three selectors, or logs an error if none match. The statement that hides the
        /// composer-background element sits at top level, so it runs before injectAndEnter is
        /// called.
        /// </summary>
        public static string GetChatGPT() {
            // In a verbatim string a doubled quote yields one quote, so the selectors reach the
            // page as data-testid="send-button".
            return $@"
function injectAndEnter() {{
  const textarea = document.querySelector('#prompt-textarea');
  textarea.focus(); // Ensure the textarea has focus

  // Simulate Space
  textarea.textContent  += '^Text^';
  textarea.dispatchEvent(new Event('input', {{ bubbles: true}}));

  setTimeout(() => {{
   const button1 = document.querySelector('[data-testid=""send-button""]');
   const button2 = document.querySelector('button.mb-1.mr-1.flex');
   const button3 = document.querySelector('[data-testid=""fruitjuice-send-button""]');

    if (button1) {{
      button1.click();
    }} else if (button2) {{
      button2.click();
    }} else if (button3) {{
      button3.click();
    }} else {{
      console.error('Button not found');
    }}
  }}, 500); 
}}
    document.getElementById('composer-background').style.display = 'none';

injectAndEnter();
";
        }

        /// <summary>
        /// Copilot script: walks down three nested shadow roots (cib-serp, cib-action-bar,
        /// cib-text-input) to reach the .text-area element, returning with a console error at the
        /// first missing link. It sets the value to the marker and fires an input event with
        /// composed: true so the event crosses shadow boundaries. It then dispatches Shift+Enter
        /// keydown/keyup followed by plain Enter keydown/keyup.
        /// </summary>
        public static string GetMicrosoftCopilot() {
            // Not interpolated, so single braces are written as-is and the argument '{text}'
            // reaches the script literally.
            return @"
    function injectTextIntoNestedShadowDom(text) {
        // Traversal code as above
        const cibSerp = document.querySelector('cib-serp');
        if (!cibSerp) { console.error('cib-serp element not found'); return; }
        const shadowRootCibSerp = cibSerp.shadowRoot;
        if (!shadowRootCibSerp) { console.error('Shadow root of cib-serp not found'); return; }

        // Similar traversals for cib-action-bar and cib-text-input
        
        const cibActionBar = shadowRootCibSerp.querySelector('cib-action-bar');
        if (!cibActionBar) { console.error('cib-action-bar element not found'); return; }
        const shadowRootCibActionBar = cibActionBar.shadowRoot;
        if (!shadowRootCibActionBar) { console.error('Shadow root of cib-action-bar not found'); return; }

        const cibTextInput = shadowRootCibActionBar.querySelector('cib-text-input');
        if (!cibTextInput) { console.error('cib-text-input element not found'); return; }
        const shadowRootCibTextInput = cibTextInput.shadowRoot;
        if (!shadowRootCibTextInput) { console.error('Shadow root of cib-text-input not found'); return; }

        const textarea = shadowRootCibTextInput.querySelector('.text-area');
        if (!textarea) { console.error('Textarea within cib-text-input shadow root not found'); return; }
        
        textarea.value = '^Text^';
        textarea.dispatchEvent(new Event('input', { bubbles: true, composed: true }));        
        console.log('Text successfully injected');

        // it will click button on chat but for notebook part, there is another button using enter and shift + enter are more straight forward 
        //const selector = 'button[is=""cib-button""][appearance=""subtle""][description=""Submit""][aria-label=""Submit""]';
        //const submitButton = cibActionBar.shadowRoot.querySelector(selector);
        //if (!submitButton) {{ console.error('Submit button not found'); return; }}
        //setTimeout(() => {submitButton.click();}, 100);

        const baseEventProperties = [
            {
                type: 'keydown',
                options: { key: 'Enter', code: 'Enter', bubbles: true, cancelable: true, shiftKey: true }
            },
            {
                type: 'keyup',
                options: { key: 'Enter', code: 'Enter', bubbles: true, cancelable: true, shiftKey: true }
            },
            {
                type: 'keydown',
                options: { key: 'Enter', code: 'Enter', bubbles: true, cancelable: true }
            },
            {
                type: 'keyup',
                options: { key: 'Enter', code: 'Enter', bubbles: true, cancelable: true }
            }
        ];

        // Iterate over the event properties to create and dispatch each event
        baseEventProperties.forEach(({ type, options }) => {
            const event = new KeyboardEvent(type, options);
            textarea.dispatchEvent(event);
        });


    }
    injectTextIntoNestedShadowDom('{text}');
";
        }

        /// <summary>
        /// Returns a new, empty list on each call.
        /// </summary>
        public static List<ExternalJavaScript> GetSendAllScripts() {
            return new List<ExternalJavaScript>();
        }
    }
}
