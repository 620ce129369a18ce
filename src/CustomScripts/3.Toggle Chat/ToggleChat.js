// Opens or closes the page's side bar (the chat list).
const toggle = document.querySelector('[data-testid="close-sidebar-button"], [data-testid="open-sidebar-button"], button[aria-label*="sidebar" i], button[aria-label*="side bar" i], button[aria-label*="chat list" i]');
if (toggle) toggle.click();
