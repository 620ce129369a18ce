/*
 * Holds a self-contained chat page as three strings: markup, styles and script. The markup loads
 * its styles and script from the relative names chat.css and chat.js, and loads Highlight.js,
 * Marked, DOMPurify, Font Awesome and web fonts from remote hosts, so the page renders fully only
 * when those names resolve and the network answers. The script finds elements by the ids in the
 * markup and builds elements with class names the styles target, so the three strings must change
 * together. It exposes global functions for adding user, assistant, system and code messages and
 * for showing progress spinners. The script never calls these functions itself, so outside code
 * drives the conversation.
 */
namespace MultiDocWebView.ApplicationClasses;

/// <summary>
/// Static holder whose members are public static fields rather than constants, so their text is set
/// when the type initializes and any code in the assembly could reassign them. Each value is a C#
/// verbatim string, in which a doubled quote stands for one quote character. For example, the regex
/// written /""/g reaches the browser as /"/g. Any edit that adds a double quote to the HTML, CSS or
/// JavaScript must double it, or the C# will not compile.
/// </summary>
internal static class Resources
{
  /// <summary>
  /// Page shell. chat.js is the last script, so by the time it runs the toast, theme-toggle,
  /// clear-chat and chat-messages elements are already parsed; the Toast object looks up toast and
  /// toast-message only once, at load, and keeps those references. The Highlight.js core loads
  /// before its language add-ons, and Marked and DOMPurify load before chat.js because its renderer
  /// uses them as globals. The welcome block is the only starting child of chat-messages, and
  /// clearChat later replaces it with different welcome text.
  /// </summary>
  public static string ChatHtml = @"<!DOCTYPE html>
<html lang=""en"">
<head>
    <meta charset=""UTF-8"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>AI Chat Interface</title>
    <!-- Highlight.js CSS - Using a dark theme -->
    <link rel=""stylesheet"" href=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/styles/github-dark.min.css"">
    <!-- Font Awesome for Icons -->
    <link rel=""stylesheet"" href=""https://cdnjs.cloudflare.com/ajax/libs/font-awesome/6.4.0/css/all.min.css"">
    <!-- Google Fonts -->
    <link rel=""preconnect"" href=""https://fonts.googleapis.com"">
    <link rel=""preconnect"" href=""https://fonts.gstatic.com"" crossorigin>
    <link href=""https://fonts.googleapis.com/css2?family=Inter:wght@400;500;600&family=JetBrains+Mono:wght@400;500&display=swap"" rel=""stylesheet"">
    <link rel=""stylesheet"" href=""chat.css"">
</head>
<body>
    <div class=""app-container"">
        <header class=""app-header"">
            <div class=""logo"">
                <i class=""fa-solid fa-robot""></i>
                <span>AI Platform</span>
            </div>
            <div class=""header-actions"">
                <button id=""theme-toggle"" title=""Toggle dark/light theme"">
                    <i class=""fa-solid fa-moon""></i>
                </button>
                <button id=""clear-chat"" title=""Clear conversation"">
                    <i class=""fa-solid fa-trash-can""></i>
                </button>
            </div>
        </header>

        <div class=""chat-container"">
            <div id=""chat-messages"" class=""chat-messages"">
                <!-- Welcome message -->
                <div class=""welcome-message"">
                    <div class=""welcome-icon"">
                        <i class=""fa-solid fa-comments""></i>
                    </div>
                    <h1>Welcome to AI Platform</h1>
                    <p>Start a new converstaion please refresh the page.</p>
                </div>
                <!-- Messages will be added here -->
            </div>
        </div>

        <!-- Toast notification for copy operations -->
        <div id=""toast"" class=""toast"">
            <i class=""fa-solid fa-check""></i>
            <span id=""toast-message"">Copied to clipboard!</span>
        </div>
    </div>

    <!-- Highlight.js Script -->
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/highlight.min.js""></script>
    <!-- Add common languages -->
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/csharp.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/javascript.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/python.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/java.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/html.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/css.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/xml.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/json.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/sql.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/bash.min.js""></script>
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/highlight.js/11.7.0/languages/markdown.min.js""></script>
    <!-- Marked.js for Markdown parsing -->
    <script src=""https://cdn.jsdelivr.net/npm/marked/marked.min.js""></script>
    <!-- DOMPurify for sanitizing HTML -->
    <script src=""https://cdnjs.cloudflare.com/ajax/libs/dompurify/3.0.5/purify.min.js""></script>

    <script src=""chat.js""></script>
</body>
</html>";

  /// <summary>
  /// Styling for the class names the script creates. The dark colors are variables on :root, and
  /// the script adds or removes light-theme on body; that rule only overrides the same variable
  /// names, so any new color must be defined in both blocks. Message action buttons stay at opacity
  /// 0 until their message-container is hovered. The toast waits 100px below its resting spot at
  /// opacity 0, and adding show slides it in over 0.3s. The hljs override makes highlighted code
  /// transparent, so the code-block background shows through. Below 768px wide, messages may use
  /// the full width.
  /// </summary>
  public static string ChatCss = @":root {
    /* Color palette - Dark mode (default) */
    --bg-primary: #1a1a1a;
    --bg-secondary: #252525;
    --bg-tertiary: #2d2d2d;
    --text-primary: #e6e6e6;
    --text-secondary: #b0b0b0;
    --text-muted: #8a8a8a;
    --accent-primary: #7b68ee; /* Slateblue */
    --accent-secondary: #5a4fcf;
    --user-message-bg: #2e3d60;
    --user-message-text: #ffffff;
    --assistant-message-bg: #2d2d2d;
    --assistant-name-color: #7b68ee;
    --code-bg: #161616;
    --code-inline-bg: rgba(123, 104, 238, 0.15);
    --code-inline-color: #e0c5ff;
    --divider-color: #3a3a3a;
    --border-color: #444444;
    --shadow-color: rgba(0, 0, 0, 0.3);
    --scrollbar-thumb: #555555;
    --scrollbar-track: #2a2a2a;
    /* InputData actions */
    --action-hover: #333333;
    --action-icon: #9e9e9e;
    --action-icon-hover: #ffffff;
    /* Toast notification */
    --toast-bg: #333333;
    --toast-success: #4cd964;
    /* Animation duration */
    --anim-duration: 0.3s;
    /* Font sizes */
    --font-size-small: 0.85rem;
    --font-size-normal: 1rem;
    --font-size-medium: 1.15rem;
    --font-size-large: 1.4rem;
}

/* Light theme variables */
body.light-theme {
    --bg-primary: #f8f9fa;
    --bg-secondary: #ffffff;
    --bg-tertiary: #f1f3f4;
    --text-primary: #202124;
    --text-secondary: #5f6368;
    --text-muted: #80868b;
    --accent-primary: #7b68ee;
    --accent-secondary: #5a4fcf;
    --user-message-bg: #e3e9ff;
    --user-message-text: #1a1a1a;
    --assistant-message-bg: #f5f5f5;
    --assistant-name-color: #6258c4;
    --code-bg: #f5f5f5;
    --code-inline-bg: rgba(123, 104, 238, 0.1);
    --code-inline-color: #6258c4;
    --divider-color: #e0e0e0;
    --border-color: #dadce0;
    --shadow-color: rgba(0, 0, 0, 0.1);
    --scrollbar-thumb: #cccccc;
    --scrollbar-track: #f1f1f1;
    --action-hover: #f0f0f0;
    --action-icon: #80868b;
    --action-icon-hover: #5f6368;
    --toast-bg: #333333;
}

* {
    margin: 0;
    padding: 0;
    box-sizing: border-box;
    font-family: 'Inter', -apple-system, BlinkMacSystemFont, 'Segoe UI', Roboto, Oxygen, Ubuntu, Cantarell, sans-serif;
}

body {
    background-color: var(--bg-primary);
    height: 100vh;
    overflow: hidden;
    color: var(--text-primary);
    line-height: 1.6;
    font-size: var(--font-size-normal);
    transition: background-color 0.3s ease;
}

/* Overall app layout */
.app-container {
    display: flex;
    flex-direction: column;
    height: 100vh;
    max-width: 100%;
    margin: 0 auto;
    background-color: var(--bg-primary);
}

/* Header styles */
.app-header {
    display: flex;
    justify-content: space-between;
    align-items: center;
    padding: 12px 20px;
    background-color: var(--bg-secondary);
    border-bottom: 1px solid var(--border-color);
    z-index: 10;
    box-shadow: 0 2px 5px var(--shadow-color);
}

.logo {
    display: flex;
    align-items: center;
    font-weight: 600;
    color: var(--accent-primary);
    font-size: var(--font-size-medium);
}

    .logo i {
        margin-right: 8px;
        font-size: var(--font-size-large);
    }

.header-actions {
    display: flex;
    gap: 12px;
}

    .header-actions button {
        background: transparent;
        border: none;
        color: var(--text-secondary);
        font-size: var(--font-size-normal);
        padding: 8px;
        border-radius: 50%;
        cursor: pointer;
        transition: all 0.2s ease;
        width: 36px;
        height: 36px;
        display: flex;
        align-items: center;
        justify-content: center;
    }

        .header-actions button:hover {
            background-color: var(--action-hover);
            color: var(--accent-primary);
        }

/* Chat container */
.chat-container {
    flex: 1;
    display: flex;
    flex-direction: column;
    height: calc(100vh - 60px);
    position: relative;
    overflow: hidden;
}

.chat-messages {
    flex: 1;
    overflow-y: auto;
    padding: 24px 16px;
    display: flex;
    flex-direction: column;
    gap: 24px;
    scroll-behavior: smooth;
}

/* Welcome screen */
.welcome-message {
    display: flex;
    flex-direction: column;
    align-items: center;
    justify-content: center;
    text-align: center;
    margin: auto;
    max-width: 500px;
    padding: 20px;
}

.welcome-icon {
    font-size: 3rem;
    color: var(--accent-primary);
    margin-bottom: 20px;
    width: 80px;
    height: 80px;
    border-radius: 50%;
    background-color: var(--bg-tertiary);
    display: flex;
    align-items: center;
    justify-content: center;
}

.welcome-message h1 {
    font-size: var(--font-size-large);
    margin-bottom: 12px;
    color: var(--text-primary);
}

.welcome-message p {
    color: var(--text-secondary);
    max-width: 400px;
}

/* InputData Containers */
.message-container {
    position: relative;
    transition: all 0.2s ease;
    border-radius: 12px;
    padding: 2px;
    max-width: 92%;
}

    .message-container:hover {
        background-color: var(--bg-tertiary);
    }

        .message-container:hover .message-actions {
            opacity: 1;
        }

/* User message */
.user-message-container {
    align-self: flex-end;
}

.user-message {
    background-color: var(--user-message-bg);
    color: var(--user-message-text);
    border-radius: 18px 18px 4px 18px;
    padding: 12px 16px;
    line-height: 1.5;
    animation: fadeInRight var(--anim-duration) ease-out;
    box-shadow: 0 1px 3px var(--shadow-color);
    position: relative;
    overflow-wrap: break-word;
    word-break: break-word;
}

/* Assistant message */
.assistant-message-container {
    align-self: flex-start;
    width: 100%;
}

.assistant-content {
    display: flex;
    flex-direction: column;
    gap: 6px;
    width: 100%;
    animation: fadeInLeft var(--anim-duration) ease-out;
}

.assistant-header {
    display: flex;
    align-items: center;
    gap: 8px;
}

.assistant-avatar {
    width: 28px;
    height: 28px;
    border-radius: 50%;
    background-color: var(--accent-primary);
    display: flex;
    align-items: center;
    justify-content: center;
    color: white;
    font-size: 14px;
}

.assistant-name {
    font-weight: 600;
    color: var(--assistant-name-color);
    font-size: var(--font-size-small);
}

.assistant-message {
    background-color: var(--assistant-message-bg);
    border-radius: 4px 18px 18px 18px;
    padding: 14px 16px;
    color: var(--text-primary);
    line-height: 1.6;
    box-shadow: 0 1px 3px var(--shadow-color);
    overflow-wrap: break-word;
    word-break: break-word;
}

/* System message */
.system-message-container {
    align-self: center;
    max-width: 90%;
}

.system-message {
    background-color: var(--bg-tertiary);
    color: var(--text-secondary);
    font-style: italic;
    text-align: center;
    padding: 8px 16px;
    border-radius: 8px;
    border: 1px solid var(--border-color);
    font-size: var(--font-size-small);
    animation: fadeIn var(--anim-duration) ease-out;
}

/* Source code message */
.source-code-container {
    align-self: flex-start;
    width: 100%;
}

.source-code-content {
    display: flex;
    flex-direction: column;
    width: 100%;
    animation: fadeInLeft var(--anim-duration) ease-out;
}

/* InputData actions (copy, etc.) */
.message-actions {
    position: absolute;
    top: 8px;
    right: 8px;
    display: flex;
    gap: 6px;
    opacity: 0;
    transition: opacity 0.2s ease;
    z-index: 5;
}

.message-action-button {
    background-color: var(--bg-secondary);
    border: none;
    color: var(--action-icon);
    width: 28px;
    height: 28px;
    border-radius: 50%;
    font-size: 12px;
    cursor: pointer;
    display: flex;
    align-items: center;
    justify-content: center;
    transition: all 0.2s ease;
    box-shadow: 0 1px 3px var(--shadow-color);
}

    .message-action-button:hover {
        background-color: var(--accent-primary);
        color: var(--action-icon-hover);
    }

/* Code block styling */
.code-block {
    margin: 16px 0;
    border-radius: 8px;
    overflow: hidden;
    background: var(--code-bg);
    border: 1px solid var(--border-color);
}

.code-header {
    display: flex;
    justify-content: space-between;
    align-items: center;
    background: var(--bg-secondary);
    padding: 8px 12px;
    color: var(--text-secondary);
    font-family: 'JetBrains Mono', monospace;
    font-size: var(--font-size-small);
    border-bottom: 1px solid var(--border-color);
}

.code-language {
    display: flex;
    align-items: center;
    gap: 6px;
}

    .code-language i {
        font-size: 14px;
        color: var(--accent-primary);
    }

.code-actions {
    display: flex;
    gap: 8px;
}

.code-action-button {
    background: transparent;
    color: var(--text-secondary);
    border: none;
    border-radius: 4px;
    padding: 4px 8px;
    font-size: var(--font-size-small);
    cursor: pointer;
    transition: all 0.2s ease;
    display: flex;
    align-items: center;
    gap: 4px;
}

    .code-action-button:hover {
        background: var(--accent-primary);
        color: white;
    }

    .code-action-button.copied {
        background: var(--toast-success);
        color: white;
    }

.code-content {
    padding: 12px;
    overflow-x: auto;
    font-family: 'JetBrains Mono', monospace;
    font-size: var(--font-size-small);
    position: relative;
}

/* Modify Highlight.js styling */
.hljs {
    background: transparent !important;
    padding: 0 !important;
}

/* Text content styling */
.message-text {
    line-height: 1.6;
}

    .message-text p {
        margin-bottom: 12px;
    }

        .message-text p:last-child {
            margin-bottom: 0;
        }

    .message-text ul,
    .message-text ol {
        margin-left: 24px;
        margin-top: 8px;
        margin-bottom: 12px;
    }

    .message-text li {
        margin-bottom: 4px;
    }

    .message-text a {
        color: var(--accent-primary);
        text-decoration: none;
    }

        .message-text a:hover {
            text-decoration: underline;
        }

    .message-text h1,
    .message-text h2,
    .message-text h3,
    .message-text h4 {
        margin-top: 20px;
        margin-bottom: 12px;
        line-height: 1.3;
    }

    .message-text h1 {
        font-size: 1.5em;
    }

    .message-text h2 {
        font-size: 1.3em;
    }

    .message-text h3 {
        font-size: 1.2em;
    }

    .message-text h4 {
        font-size: 1.1em;
    }

    .message-text blockquote {
        border-left: 3px solid var(--accent-primary);
        padding-left: 16px;
        margin: 12px 0;
        color: var(--text-secondary);
    }

    .message-text hr {
        border: none;
        border-top: 1px solid var(--divider-color);
        margin: 16px 0;
    }

    .message-text table {
        border-collapse: collapse;
        width: 100%;
        margin: 16px 0;
    }

    .message-text th,
    .message-text td {
        border: 1px solid var(--border-color);
        padding: 8px 12px;
        text-align: left;
    }

    .message-text th {
        background-color: var(--bg-tertiary);
    }

    /* Inline code */
    .message-text code:not(.hljs) {
        background-color: var(--code-inline-bg);
        padding: 2px 5px;
        border-radius: 4px;
        font-family: 'JetBrains Mono', monospace;
        font-size: 0.9em;
        color: var(--code-inline-color);
    }

/* Toast notification */
.toast {
    position: fixed;
    bottom: 20px;
    left: 50%;
    transform: translateX(-50%) translateY(100px);
    background-color: var(--toast-bg);
    color: white;
    padding: 10px 16px;
    border-radius: 8px;
    display: flex;
    align-items: center;
    gap: 8px;
    box-shadow: 0 4px 12px rgba(0, 0, 0, 0.15);
    opacity: 0;
    transition: transform 0.3s ease, opacity 0.3s ease;
    z-index: 1000;
}

    .toast.show {
        transform: translateX(-50%) translateY(0);
        opacity: 1;
    }

    .toast i {
        color: var(--toast-success);
    }

/* Custom scrollbar */
::-webkit-scrollbar {
    width: 8px;
}

::-webkit-scrollbar-track {
    background: var(--scrollbar-track);
}

::-webkit-scrollbar-thumb {
    background: var(--scrollbar-thumb);
    border-radius: 4px;
}

    ::-webkit-scrollbar-thumb:hover {
        background: var(--scrollbar-thumb);
    }

/* Animations */
@keyframes fadeIn {
    from {
        opacity: 0;
        transform: translateY(10px);
    }

    to {
        opacity: 1;
        transform: translateY(0);
    }
}

@keyframes fadeInLeft {
    from {
        opacity: 0;
        transform: translateX(-10px);
    }

    to {
        opacity: 1;
        transform: translateX(0);
    }
}

@keyframes fadeInRight {
    from {
        opacity: 0;
        transform: translateX(10px);
    }

    to {
        opacity: 1;
        transform: translateX(0);
    }
}

/* Responsiveness */
@media (max-width: 768px) {
    .message-container {
        max-width: 100%;
    }

    .chat-messages {
        padding: 16px 12px;
    }
}
";

  /// <summary>
  /// Behaviour layer. Toast.show cancels any pending hide, so after several quick copies the toast
  /// stays up for a full 2000 ms after the last one. ThemeManager stores 'dark' or 'light' under
  /// the theme key and shows the sun icon while the theme is dark. Assistant text passes through
  /// Marked and then DOMPurify with a tag whitelist. While highlighting is enabled, each resulting
  /// pre code not already in a code-block gets a header with a Copy button. startProgress records
  /// disabled elements and its spinner under window._wv2ProgressOperations. stopProgress undoes
  /// both and deletes the entry, so calling it twice with one id returns true, then false.
  /// </summary>
  public static string ChatJs = @"// Global configuration
const config = {
    animationEnabled: true,
    markdownEnabled: true,
    syntaxHighlightEnabled: true,
    copyButtonEnabled: true,
    darkThemeDefault: true,
    toastDuration: 2000, // milliseconds
    codeLanguageIcons: {
        javascript: 'fa-brands fa-js',
        typescript: 'fa-brands fa-js',
        python: 'fa-brands fa-python',
        html: 'fa-brands fa-html5',
        css: 'fa-brands fa-css3-alt',
        csharp: 'fa-solid fa-hashtag',
        java: 'fa-brands fa-java',
        php: 'fa-brands fa-php',
        ruby: 'fa-brands fa-gem',
        go: 'fa-solid fa-code',
        rust: 'fa-solid fa-gear',
        swift: 'fa-solid fa-bolt',
        kotlin: 'fa-solid fa-k',
        sql: 'fa-solid fa-database',
        bash: 'fa-solid fa-terminal',
        powershell: 'fa-solid fa-terminal',
        shell: 'fa-solid fa-terminal',
        xml: 'fa-solid fa-code',
        json: 'fa-solid fa-brackets-curly',
        markdown: 'fa-solid fa-m',
        plaintext: 'fa-solid fa-align-left',
        default: 'fa-solid fa-code'
    }
};

// DOM Utility functions
const DOM = {
    // Get element by id
    get: (id) => document.getElementById(id),

    // Create element with class and attributes
    create: (tag, className = '', attributes = {}) => {
        const element = document.createElement(tag);
        if (className) {
            element.className = className;
        }
        for (const [key, value] of Object.entries(attributes)) {
            element.setAttribute(key, value);
        }
        return element;
    },

    // Append multiple children to parent
    appendChildren: (parent, children) => {
        children.forEach(child => parent.appendChild(child));
        return parent;
    }
};

// Toast notification system
const Toast = {
    element: DOM.get('toast'),
    messageElement: DOM.get('toast-message'),
    timeoutId: null,

    show: (message, duration = config.toastDuration) => {
        // Clear any existing timeout
        if (Toast.timeoutId) {
            clearTimeout(Toast.timeoutId);
        }

        // Set message and show toast
        Toast.messageElement.textContent = message;
        Toast.element.classList.add('show');

        // Hide after duration
        Toast.timeoutId = setTimeout(() => {
            Toast.element.classList.remove('show');
        }, duration);
    }
};

// Theme manager
const ThemeManager = {
    isDark: config.darkThemeDefault,

    initialize: () => {
        // Try to load saved theme preference from localStorage
        const savedTheme = localStorage.getItem('theme');
        if (savedTheme) {
            ThemeManager.isDark = savedTheme === 'dark';
        }

        // Apply initial theme
        ThemeManager.applyTheme();

        // Set up event listener for theme toggle button
        const themeToggle = DOM.get('theme-toggle');
        if (themeToggle) {
            themeToggle.addEventListener('click', ThemeManager.toggleTheme);
        }
    },

    applyTheme: () => {
        if (ThemeManager.isDark) {
            document.body.classList.remove('light-theme');
            DOM.get('theme-toggle').innerHTML = '<i class=""fa-solid fa-sun""></i>';
        } else {
            document.body.classList.add('light-theme');
            DOM.get('theme-toggle').innerHTML = '<i class=""fa-solid fa-moon""></i>';
        }

        // Save preference
        localStorage.setItem('theme', ThemeManager.isDark ? 'dark' : 'light');
    },

    toggleTheme: () => {
        ThemeManager.isDark = !ThemeManager.isDark;
        ThemeManager.applyTheme();
    }
};

// Chat utility functions
const ChatUtils = {
    // Escape HTML special characters
    escapeHtml: (text) => {
        return text
            .replace(/&/g, '&amp;')
            .replace(/</g, '&lt;')
            .replace(/>/g, '&gt;')
            .replace(/""/g, '&quot;')
            .replace(/'/g, '&#039;');
    },

    // Get icon for code language
    getLanguageIcon: (language) => {
        const iconClass = config.codeLanguageIcons[language.toLowerCase()] || config.codeLanguageIcons.default;
        return `<i class=""${iconClass}""></i>`;
    },

    // Generate unique ID
    generateId: () => {
        return 'id-' + Math.random().toString(36).substr(2, 9);
    },

    // Format language display name
    formatLanguageName: (language) => {
        if (!language || language === 'plaintext') return 'Plain Text';

        // Special cases
        const specialCases = {
            js: 'JavaScript',
            ts: 'TypeScript',
            py: 'Python',
            cs: 'C#',
            cpp: 'C++',
            csharp: 'C#'
        };

        if (specialCases[language.toLowerCase()]) {
            return specialCases[language.toLowerCase()];
        }

        // Capitalize first letter
        return language.charAt(0).toUpperCase() + language.slice(1);
    },

    // Copy text to clipboard and show toast
    copyToClipboard: (text, customMessage = 'Copied to clipboard!') => {
        navigator.clipboard.writeText(text).then(() => {
            Toast.show(customMessage);
        }).catch(err => {
            console.error('Failed to copy: ', err);
            Toast.show('Failed to copy text', 3000);
        });
    },

    // Parse and render markdown
    renderMarkdown: (text) => {
        if (!config.markdownEnabled) {
            return ChatUtils.escapeHtml(text);
        }

        // Configure marked options
        marked.setOptions({
            gfm: true,
            breaks: true,
            pedantic: false,
            sanitize: false,
            smartLists: true,
            smartypants: true,
            highlight: function (code, language) {
                if (config.syntaxHighlightEnabled && language && hljs.getLanguage(language)) {
                    try {
                        return hljs.highlight(code, { language }).value;
                    } catch (err) { }
                }
                return code;
            }
        });

        // Use DOMPurify to sanitize HTML
        const rawHtml = marked.parse(text);
        const cleanHtml = DOMPurify.sanitize(rawHtml, {
            ALLOWED_TAGS: ['p', 'h1', 'h2', 'h3', 'h4', 'h5', 'h6', 'a', 'ul', 'ol', 'li', 'blockquote', 'code', 'pre', 'strong', 'em', 'del', 'table', 'thead', 'tbody', 'tr', 'th', 'td', 'hr', 'br', 'span'],
            ALLOWED_ATTR: ['href', 'target', 'rel', 'class', 'id', 'style'],
            FORBID_TAGS: ['style', 'script'],
            FORBID_ATTR: ['style', 'onerror', 'onload', 'onclick']
        });

        return cleanHtml;
    },

    // Scroll to the bottom of the chat
    scrollToBottom: () => {
        const chatMessages = DOM.get('chat-messages');
        chatMessages.scrollTop = chatMessages.scrollHeight;
    }
};

// Function to create a code block with copy button
function createCodeBlock(code, language = 'plaintext') {
    const codeId = ChatUtils.generateId();
    const languageFormatted = ChatUtils.formatLanguageName(language);
    const languageIcon = ChatUtils.getLanguageIcon(language);

    const codeBlock = DOM.create('div', 'code-block');

    // Create code header with language and actions
    const codeHeader = DOM.create('div', 'code-header');
    const languageSpan = DOM.create('div', 'code-language');
    languageSpan.innerHTML = `${languageIcon} <span>${languageFormatted}</span>`;

    // Actions (copy, etc.)
    const actionButtons = DOM.create('div', 'code-actions');
    const copyButton = DOM.create('button', 'code-action-button copy-code', { 'data-code-id': codeId });
    copyButton.innerHTML = '<i class=""fa-regular fa-copy""></i> <span>Copy</span>';
    copyButton.onclick = () => copyCode(codeId);
    actionButtons.appendChild(copyButton);

    DOM.appendChildren(codeHeader, [languageSpan, actionButtons]);

    // Create code content with syntax highlighting
    const codeContent = DOM.create('div', 'code-content');
    const pre = DOM.create('pre');
    const codeElement = DOM.create('code', `language-${language}`, { id: codeId });
    codeElement.textContent = code.trim();

    pre.appendChild(codeElement);
    codeContent.appendChild(pre);

    DOM.appendChildren(codeBlock, [codeHeader, codeContent]);

    return codeBlock;
}

// Function to copy code from a code block
function copyCode(codeId) {
    const codeElement = DOM.get(codeId);
    if (!codeElement) return;

    const codeText = codeElement.textContent;

    // Copy to clipboard
    ChatUtils.copyToClipboard(codeText, 'Code copied to clipboard!');

    // Visual feedback
    const button = document.querySelector(`button[data-code-id=""${codeId}""]`);
    if (button) {
        const originalHtml = button.innerHTML;
        button.innerHTML = '<i class=""fa-solid fa-check""></i> <span>Copied!</span>';
        button.classList.add('copied');

        // Reset after 2 seconds
        setTimeout(() => {
            button.innerHTML = originalHtml;
            button.classList.remove('copied');
        }, 2000);
    }
}

// Function to create message action buttons
function createMessageActions(messageId, messageType, content) {
    const actions = DOM.create('div', 'message-actions');

    // Copy button for all message types
    const copyButton = DOM.create('button', 'message-action-button copy-message', {
        'title': 'Copy message',
        'data-message-id': messageId
    });
    copyButton.innerHTML = '<i class=""fa-regular fa-copy""></i>';
    copyButton.onclick = () => {
        ChatUtils.copyToClipboard(content, 'InputData copied to clipboard!');
    };

    actions.appendChild(copyButton);
    return actions;
}

// Function to add a user message to the chat
function addUserMessage(text) {
    const chatMessages = DOM.get('chat-messages');
    const messageId = ChatUtils.generateId();

    // Create message container
    const messageContainer = DOM.create('div', 'message-container user-message-container');

    // Create user message bubble
    const userMessage = DOM.create('div', 'user-message message-text');
    userMessage.textContent = text;

    // Create message actions
    const actions = createMessageActions(messageId, 'user', text);

    // Add everything to the container
    messageContainer.appendChild(userMessage);
    messageContainer.appendChild(actions);

    // Add to chat
    chatMessages.appendChild(messageContainer);

    // Scroll to bottom
    ChatUtils.scrollToBottom();
}

// Enhanced version of addAssistantMessage that properly handles code blocks
function addAssistantMessage(text) {
    const chatMessages = DOM.get('chat-messages');
    const messageId = ChatUtils.generateId();

    // Create message container
    const messageContainer = DOM.create('div', 'message-container assistant-message-container');

    // Create assistant content
    const assistantContent = DOM.create('div', 'assistant-content');

    // Create assistant header with avatar and name
    const assistantHeader = DOM.create('div', 'assistant-header');
    const assistantAvatar = DOM.create('div', 'assistant-avatar');
    assistantAvatar.innerHTML = '<i class=""fa-solid fa-robot""></i>';
    const assistantName = DOM.create('div', 'assistant-name');
    assistantName.textContent = 'Assistant';
    DOM.appendChildren(assistantHeader, [assistantAvatar, assistantName]);

    // Create assistant message with markdown parsing
    const assistantMessage = DOM.create('div', 'assistant-message message-text');

    // ChatSent and render markdown
    assistantMessage.innerHTML = ChatUtils.renderMarkdown(text);

    // Create message actions
    const actions = createMessageActions(messageId, 'assistant', text);

    // Add all elements to their containers
    DOM.appendChildren(assistantContent, [assistantHeader, assistantMessage]);
    DOM.appendChildren(messageContainer, [assistantContent, actions]);

    // Add to chat
    chatMessages.appendChild(messageContainer);

    // Apply syntax highlighting to code blocks and add copy buttons
    if (config.syntaxHighlightEnabled) {
        assistantMessage.querySelectorAll('pre code').forEach(block => {
            hljs.highlightElement(block);

            // Get the code and language
            const code = block.textContent;
            let language = 'plaintext';

            // Try to determine language from class
            if (block.className) {
                const langMatch = block.className.match(/language-(\w+)/);
                if (langMatch && langMatch[1]) {
                    language = langMatch[1];
                }
            }

            // Get the parent pre element
            const preElement = block.parentElement;
            if (!preElement) return;

            // Find or create a parent div with class 'code-block'
            let codeBlockParent = preElement.parentElement;
            if (!codeBlockParent || !codeBlockParent.classList.contains('code-block')) {
                // Create a new code block structure
                const codeId = ChatUtils.generateId();
                const languageFormatted = ChatUtils.formatLanguageName(language);
                const languageIcon = ChatUtils.getLanguageIcon(language);

                // Create code header with language and actions
                const codeHeader = DOM.create('div', 'code-header');
                const languageSpan = DOM.create('div', 'code-language');
                languageSpan.innerHTML = `${languageIcon} <span>${languageFormatted}</span>`;

                // Actions (copy, etc.)
                const actionButtons = DOM.create('div', 'code-actions');
                const copyButton = DOM.create('button', 'code-action-button copy-code', { 'data-code-id': codeId });
                copyButton.innerHTML = '<i class=""fa-regular fa-copy""></i> <span>Copy</span>';
                copyButton.onclick = function () {
                    ChatUtils.copyToClipboard(code, 'Code copied to clipboard!');

                    // Visual feedback
                    const originalHtml = this.innerHTML;
                    this.innerHTML = '<i class=""fa-solid fa-check""></i> <span>Copied!</span>';
                    this.classList.add('copied');

                    // Reset after 2 seconds
                    setTimeout(() => {
                        this.innerHTML = originalHtml;
                        this.classList.remove('copied');
                    }, 2000);
                };
                actionButtons.appendChild(copyButton);

                DOM.appendChildren(codeHeader, [languageSpan, actionButtons]);

                // Create content wrapper
                const codeContent = DOM.create('div', 'code-content');

                // Create new code block
                const codeBlock = DOM.create('div', 'code-block');

                // Replace the pre element with our custom code block
                preElement.parentNode.insertBefore(codeBlock, preElement);

                // Move the pre element into the code content
                codeContent.appendChild(preElement);

                // Set ID on the code element for the copy function
                block.id = codeId;

                // Assemble the code block
                DOM.appendChildren(codeBlock, [codeHeader, codeContent]);
            }
        });
    }

    // Scroll to bottom
    ChatUtils.scrollToBottom();
}
// Function to add a system message to the chat
function addSystemMessage(text) {
    const chatMessages = DOM.get('chat-messages');
    const messageId = ChatUtils.generateId();

    // Create message container
    const messageContainer = DOM.create('div', 'message-container system-message-container');

    // Create system message
    const systemMessage = DOM.create('div', 'system-message');
    systemMessage.textContent = text;

    // Create message actions
    const actions = createMessageActions(messageId, 'system', text);

    // Add elements to container
    DOM.appendChildren(messageContainer, [systemMessage, actions]);

    // Add to chat
    chatMessages.appendChild(messageContainer);

    // Scroll to bottom
    ChatUtils.scrollToBottom();
}

// Function to add source code with syntax highlighting
function addSourceCode(code, language = 'plaintext') {
    const chatMessages = DOM.get('chat-messages');
    const messageId = ChatUtils.generateId();

    // Create message container
    const messageContainer = DOM.create('div', 'message-container source-code-container');

    // Create source code content
    const sourceCodeContent = DOM.create('div', 'source-code-content');

    // Create assistant header with avatar and name
    const assistantHeader = DOM.create('div', 'assistant-header');
    const assistantAvatar = DOM.create('div', 'assistant-avatar');
    assistantAvatar.innerHTML = '<i class=""fa-solid fa-code""></i>';
    const assistantName = DOM.create('div', 'assistant-name');
    assistantName.textContent = 'Code Snippet';
    DOM.appendChildren(assistantHeader, [assistantAvatar, assistantName]);

    // Create code block
    const codeBlock = createCodeBlock(code, language);

    // Create message actions for the whole container
    const actions = createMessageActions(messageId, 'source-code', code);

    // Add elements to their containers
    DOM.appendChildren(sourceCodeContent, [assistantHeader, codeBlock]);
    DOM.appendChildren(messageContainer, [sourceCodeContent, actions]);

    // Add to chat
    chatMessages.appendChild(messageContainer);

    // Apply syntax highlighting
    if (config.syntaxHighlightEnabled) {
        messageContainer.querySelectorAll('pre code').forEach(block => {
            hljs.highlightElement(block);
        });
    }

    // Scroll to bottom
    ChatUtils.scrollToBottom();
}

// Clear chat function
function clearChat() {
    const chatMessages = DOM.get('chat-messages');

    // Remove all messages
    while (chatMessages.firstChild) {
        chatMessages.removeChild(chatMessages.firstChild);
    }

    // Add welcome message back
    const welcomeMessage = DOM.create('div', 'welcome-message');
    welcomeMessage.innerHTML = `
        <div class=""welcome-icon"">
            <i class=""fa-solid fa-comments""></i>
        </div>
        <h1>Welcome to AI Assistant</h1>
        <p>Ask me anything and I'll do my best to help!</p>
    `;
    chatMessages.appendChild(welcomeMessage);
}

// Initialize everything when DOM is loaded
document.addEventListener('DOMContentLoaded', function () {
    // Initialize highlight.js
    hljs.configure({
        languages: ['javascript', 'html', 'css', 'csharp', 'python', 'java', 'json', 'bash'],
        tabReplace: '    '
    });

    // Initialize theme
    ThemeManager.initialize();

    // Set up clear chat button
    const clearChatButton = DOM.get('clear-chat');
    if (clearChatButton) {
        clearChatButton.addEventListener('click', clearChat);
    }
});
/**
 * Starts progress indicator in the UI and disables specified elements
 * @param {Object} options - Configuration object
 * @param {string} [options.containerId] - ID of container where spinner should appear
 * @param {string} [options.message] - Loading message to display
 * @param {string[]} [options.disableElementIds] - Array of element IDs to disable
 * @param {string} [options.spinnerSize] - Size of the spinner (default: ""24px"")
 * @return {string} - Progress operation ID for use with stopProgress
 */
function startProgress(options = {}) {
    // Generate a unique ID for this progress operation
    const progressId = 'progress-' + Math.random().toString(36).substring(2, 11);

    // Create spinner styles if they don't exist yet
    if (!document.getElementById('progress-spinner-styles')) {
        const style = document.createElement('style');
        style.id = 'progress-spinner-styles';
        style.textContent = `
            .progress-spinner-container {
                display: flex;
                align-items: center;
                justify-content: center;
                padding: 20px;
            }
            .progress-spinner {
                border: 3px solid rgba(123, 104, 238, 0.3);
                border-top: 3px solid var(--accent-primary, #7b68ee);
                border-radius: 50%;
                width: 24px;
                height: 24px;
                animation: spin 1s linear infinite;
            }
            .progress-spinner-text {
                margin-left: 12px;
                color: var(--text-secondary, #b0b0b0);
            }
            @keyframes spin {
                0% { transform: rotate(0deg); }
                100% { transform: rotate(360deg); }
            }
            .wv2-disabled {
                opacity: 0.6;
                pointer-events: none;
            }
        `;
        document.head.appendChild(style);
    }

    // Track disabled elements
    const disabledElements = [];

    // Disable specified elements
    if (options.disableElementIds && Array.isArray(options.disableElementIds)) {
        options.disableElementIds.forEach(id => {
            const element = document.getElementById(id);
            if (element) {
                // Save original state
                const originalState = {
                    opacity: element.style.opacity,
                    pointerEvents: element.style.pointerEvents,
                    disabled: element.disabled
                };

                // Apply disabled state
                element.classList.add('wv2-disabled');
                if (element.tagName === 'BUTTON' || element.tagName === 'INPUT' ||
                    element.tagName === 'SELECT' || element.tagName === 'TEXTAREA') {
                    element.disabled = true;
                }

                // Store for recovery
                disabledElements.push({
                    id: id,
                    originalState: originalState
                });
            }
        });
    }

    // Add spinner if a container is specified
    let spinnerElement = null;
    if (options.containerId) {
        const container = document.getElementById(options.containerId);
        if (container) {
            // Create spinner container
            spinnerElement = document.createElement('div');
            spinnerElement.className = 'progress-spinner-container';
            spinnerElement.id = `spinner-${progressId}`;

            // Create spinner
            const spinner = document.createElement('div');
            spinner.className = 'progress-spinner';
            if (options.spinnerSize) {
                spinner.style.width = options.spinnerSize;
                spinner.style.height = options.spinnerSize;
            }

            // Add spinner to container
            spinnerElement.appendChild(spinner);

            // Add message if provided
            if (options.message) {
                const textElement = document.createElement('div');
                textElement.className = 'progress-spinner-text';
                textElement.textContent = options.message;
                spinnerElement.appendChild(textElement);
            }

            // Add to DOM
            container.appendChild(spinnerElement);
        }
    }

    // Store progress data in global object
    if (!window._wv2ProgressOperations) {
        window._wv2ProgressOperations = {};
    }

    window._wv2ProgressOperations[progressId] = {
        disabledElements: disabledElements,
        spinnerId: spinnerElement ? `spinner-${progressId}` : null
    };

    return progressId;
}

/**
 * Stops progress indicator and re-enables disabled elements
 * @param {string} progressId - ID returned from startProgress
 * @return {boolean} - True if operation was found and stopped, false otherwise
 */
function stopProgress(progressId) {
    // Check if progress operations storage exists
    if (!window._wv2ProgressOperations || !window._wv2ProgressOperations[progressId]) {
        console.warn(""Progress operation not found:"", progressId);
        return false;
    }

    const operation = window._wv2ProgressOperations[progressId];

    // Remove spinner if it exists
    if (operation.spinnerId) {
        const spinner = document.getElementById(operation.spinnerId);
        if (spinner && spinner.parentNode) {
            spinner.parentNode.removeChild(spinner);
        }
    }

    // Re-enable disabled elements
    if (operation.disabledElements && operation.disabledElements.length > 0) {
        operation.disabledElements.forEach(item => {
            const element = document.getElementById(item.id);
            if (element) {
                // Restore original state
                element.classList.remove('wv2-disabled');

                if (element.tagName === 'BUTTON' || element.tagName === 'INPUT' ||
                    element.tagName === 'SELECT' || element.tagName === 'TEXTAREA') {
                    element.disabled = item.originalState.disabled;
                }

                if (item.originalState.opacity) {
                    element.style.opacity = item.originalState.opacity;
                }

                if (item.originalState.pointerEvents) {
                    element.style.pointerEvents = item.originalState.pointerEvents;
                }
            }
        });
    }

    // Remove from tracking
    delete window._wv2ProgressOperations[progressId];

    return true;
}";

}
