// Puts the prompt into the page's prompt box and sends it.
// BRIRIBEX replaces the TEXT placeholder below with the prompt, escaped for a quoted JavaScript string.
const text = "^TEXT^";
const box = document.querySelector('textarea, [contenteditable="true"]');
if (!box) return;
box.focus();
if (box.tagName === 'TEXTAREA') {
    const setValue = Object.getOwnPropertyDescriptor(HTMLTextAreaElement.prototype, 'value').set;
    setValue.call(box, text);
    box.dispatchEvent(new Event('input', { bubbles: true }));
} else {
    document.execCommand('selectAll', false, null);
    document.execCommand('insertText', false, text);
}
setTimeout(() => {
    const send = document.querySelector('button[data-testid="send-button"], button[aria-label*="send" i], button[type="submit"]');
    if (send && !send.disabled) {
        send.click();
    } else {
        box.dispatchEvent(new KeyboardEvent('keydown', { key: 'Enter', code: 'Enter', keyCode: 13, which: 13, bubbles: true }));
    }
}, 300);
