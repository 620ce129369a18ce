// Starts a new chat: loads the site's start page, which opens an empty chat on the AI chat sites.
window.location.assign(window.location.origin + '/');
