/*
 * Injects local files into the page hosted in a WebView2 control so that the page's own upload
 * code picks them up. Each public method first calls BuildFilesHeader, which reads the files,
 * lists them as name, MIME type and base64 entries, and opens an async function. The method then
 * appends a script body that closes and invokes that function. Inside the page the script rebuilds
 * File objects and delivers them by a synthetic drop, by assigning an input's files, or by
 * intercepting a file input's click. It then polls the page text for the file names and posts one
 * status line to the host.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.WinForms;

namespace MultiDocWebView.UI.AttachManagerForms
{
    /// <summary>
    /// Attaches the given files to the active web prompter via plain DOM
    /// injection (no native automation, no OS file dialog). Each file is passed
    /// over as a base64-encoded blob, materialised into a File inside the page,
    /// and handed to the prompter's own upload handling.
    ///
    /// Strategy: try a REAL drag-and-drop onto the composer first, then fall
    /// back to a hidden file input. Gemini has its own path that intercepts
    /// its file-input dialog instead.
    ///
    /// A method returns as soon as the injected script starts; the script
    /// reports its result asynchronously through postMessage.
    ///
    /// SUCCESS IS BOUND TO THE ACTUAL RESULT: each attempt waits and checks
    /// that the composer really shows one of our file NAMES (a chip / tile /
    /// attachment card). Attachments are injected as blobs - the OS
    /// clipboard is never read or written.
    /// </summary>
    internal class FileAttachment
    {
        /// <summary>
        /// The control whose CoreWebView2 runs every script; it is set once in the constructor and
        /// never replaced.
        /// </summary>
        private readonly WebView2 _webView;

        /// <summary>
        /// Only stores the control; nothing is checked, so a null control fails on the first attach
        /// call.
        /// </summary>
        public FileAttachment(WebView2 webView)
        {
            _webView = webView;
        }

        // ------------------------------------------------------------------
        // Generic approach (DeepSeek / ChatGPT): drag-drop first, then file input.
        // Success requires an attachment chip to appear, confirmed by readback.
        // ------------------------------------------------------------------
        public async Task AttachFilesGeneric(List<string> filePaths)
        {
            // All files are read and encoded here, before any script runs, so a large file delays
            // the call; base64 makes the text about a third larger, e.g. 3 MB of file becomes 4 MB
            // of script.
            string head = BuildFilesHeader(filePaths);
            // The drop is tried once, and its outcome picks the next step. Confirmed ends with OK.
            // Dispatched means a handler cancelled the drop event, so dispatchEvent returned
            // false; the file input is then skipped so the files are not attached twice.
            // Not-taken, error or no-target fall through to the first file input, found through
            // shadow roots too, that keeps the assigned files. Confirmation counts each name's
            // occurrences in body text; a name seen twice before the script ran must appear three
            // times.
            string script = head + @"
  const wait = ms => new Promise(r => setTimeout(r, ms));
  const log = [];

  function report(status) {
      const payload = status + ' | diag: ' + log.join('; ');
      try { window.chrome.webview.postMessage(payload); } catch (e) { }
      return payload;
  }

  function buildFiles() {
      return FILES.map(f => {
          const bin = atob(f.b64);
          const bytes = new Uint8Array(bin.length);
          for (let i = 0; i < bin.length; i++) bytes[i] = bin.charCodeAt(i);
          return new File([new Blob([bytes], { type: f.type })], f.name, { type: f.type });
      });
  }

  function deepQueryAll(selector) {
      const out = [];
      const walk = node => {
          try { node.querySelectorAll(selector).forEach(el => out.push(el)); } catch (e) { }
          let all = [];
          try { all = node.querySelectorAll('*'); } catch (e) { }
          all.forEach(el => { if (el.shadowRoot) walk(el.shadowRoot); });
      };
      walk(document);
      return out;
  }

  // A name the page showed before (in earlier chat history, say) is no sign: it must show up once more.
  const before = FILES.map(f => (document.body.innerText || '').split(f.name).length - 1);
  // The ONLY reliable success signal: every file name shows up in the composer.
  async function confirmAttached(timeoutMs) {
      const names = FILES.map(f => f.name);
      const start = Date.now();
      while (Date.now() - start < timeoutMs) {
          const text = document.body.innerText || '';
          if (names.every((n, i) => text.split(n).length - 1 > before[i])) return true;
          await wait(80);
      }
      return false;
  }

  function pickDropTarget() {
      return document.querySelector('.ql-editor')
          || document.querySelector('[contenteditable=true]')
          || document.querySelector('textarea')
          || document.querySelector('main')
          || document.body;
  }
  function describeEl(t) {
      if (!t) return 'none';
      return (t.tagName +
             (t.id ? '#' + t.id : '') +
             (t.className ? '.' + (((t.className || '') + '').split(' ')[0]) : '')).slice(0, 50);
  }

  // PRIMARY - dispatch ONE drop sequence on a single target.
  async function tryDragDropOnce() {
      const target = pickDropTarget();
      if (!target) return 'no-target';
      log.push('drop target: ' + describeEl(target));
      let taken = false;
      try {
          const files = buildFiles();
          const dt = new DataTransfer();
          files.forEach(f => dt.items.add(f));
          try { dt.effectAllowed = 'all'; } catch (e) { }
          const fire = type => target.dispatchEvent(new DragEvent(type, {
              bubbles: true, cancelable: true, composed: true, dataTransfer: dt
          }));
          fire('dragenter');
          fire('dragover');
          await wait(80);
          taken = !fire('drop'); // a drop handler that takes the files cancels the event
          fire('dragleave');
      } catch (e) {
          log.push('drop err: ' + e.message);
          return 'error';
      }
      return (await confirmAttached(8000)) ? 'confirmed' : taken ? 'dispatched' : 'not-taken';
  }

  // FALLBACK - set files on the FIRST input that accepts them, then stop.
  // Confirmed ONLY by the chip appearing (cleared input is not trusted).
  async function tryFileInput() {
      const inputs = deepQueryAll('input[type=file]');
      log.push('file inputs found: ' + inputs.length);
      if (inputs.length === 0) return 'none';
      const files = buildFiles();
      for (const input of inputs) {
          try {
              const dt = new DataTransfer();
              files.forEach(f => dt.items.add(f));
              input.files = dt.files;
              if (!input.files || input.files.length === 0) continue; // refused, try next
              input.dispatchEvent(new Event('input',  { bubbles: true }));
              input.dispatchEvent(new Event('change', { bubbles: true }));
              log.push('set on input#' + (input.id || '(no id)'));
              if (await confirmAttached(6000)) return 'confirmed';
              return 'set'; // assignment took but no chip - do not try other inputs
          } catch (e) { log.push('input err: ' + e.message); }
      }
      return 'none';
  }

  // ---- Diagnostics for total failure ----
  function describeInput(i) {
      return '[id=' + (i.id || '') +
             '|name=' + (i.name || '') +
             '|accept=' + (i.getAttribute('accept') || '') +
             '|mult=' + (i.multiple ? 1 : 0) +
             '|vis=' + (i.offsetParent ? 1 : 0) + ']';
  }
  function dumpDomIntel() {
      try {
          const inputs = deepQueryAll('input[type=file]');
          log.push('inputs: ' + (inputs.map((i, n) => 'i' + n + describeInput(i)).join(' ') || 'none'));
      } catch (e) { log.push('domintel err: ' + e.message); }
  }

  try {
      log.push('files to attach: ' + FILES.length);

      // 1) Single drop first.
      const drop = await tryDragDropOnce();
      if (drop === 'confirmed')
          return report('OK: attached ' + FILES.length + ' file(s) via drag-and-drop');

      // 2) Only if the drop did not land, fall back to the file input.
      const inp = drop === 'dispatched' ? 'skipped' : await tryFileInput();
      if (inp === 'confirmed')
          return report('OK: attached ' + FILES.length + ' file(s) via file input');

      dumpDomIntel();
      if (drop === 'dispatched' || inp === 'set')
          return report('UNCONFIRMED: an attach was attempted but no chip appeared - check the composer');
      return report('FAIL: no drop handler reached and no usable file input');
  } catch (err) {
      return report('Error: ' + err.message);
  }
})();
";
            // ExecuteScriptAsync completes once the async function has handed back its promise,
            // not when the attach ends, so the outcome only arrives through WebMessageReceived;
            // CoreWebView2 must already be initialised or this line throws.
            await _webView.CoreWebView2.ExecuteScriptAsync(script);
        }


        // --- File input only (Gemini path) ---
        public async Task AttachFilesViaFileInput(List<string> filePaths)
        {
            // Same header as the generic path; the script below runs only the file-input step,
            // with no drop attempted.
            string head = BuildFilesHeader(filePaths);
            // Inputs are tried in shadow-aware document order, and one whose files stay empty
            // after assignment is passed over. The first input that keeps them ends the search: OK
            // if all names appear within 6 s, UNCONFIRMED otherwise. A later input is never tried,
            // even when that first one shows nothing.
            string script = head + @"
const wait = ms => new Promise(r => setTimeout(r, ms));
const log = [];

function report(status) {
    const payload = status + ' | diag: ' + log.join('; ');
    try { window.chrome.webview.postMessage(payload); } catch (e) { }
    return payload;
}

function buildFiles() {
    return FILES.map(f => {
        const bin = atob(f.b64);
        const bytes = new Uint8Array(bin.length);
        for (let i = 0; i < bin.length; i++) bytes[i] = bin.charCodeAt(i);
        return new File([new Blob([bytes], { type: f.type })], f.name, { type: f.type });
    });
}

function deepQueryAll(selector) {
    const out = [];
    const walk = node => {
        try { node.querySelectorAll(selector).forEach(el => out.push(el)); } catch (e) { }
        let all = [];
        try { all = node.querySelectorAll('*'); } catch (e) { }
        all.forEach(el => { if (el.shadowRoot) walk(el.shadowRoot); });
    };
    walk(document);
    return out;
}

// A name the page showed before (in earlier chat history, say) is no sign: it must show up once more.
const before = FILES.map(f => (document.body.innerText || '').split(f.name).length - 1);
async function confirmAttached(timeoutMs) {
    const names = FILES.map(f => f.name);
    const start = Date.now();
    while (Date.now() - start < timeoutMs) {
        const text = document.body.innerText || '';
        if (names.every((n, i) => text.split(n).length - 1 > before[i])) return true;
        await wait(80);
    }
    return false;
}

async function fileInput() {
    const inputs = deepQueryAll('input[type=file]');
    log.push('file inputs found: ' + inputs.length);
    if (inputs.length === 0) return 'none';
    const files = buildFiles();
    for (const input of inputs) {
        try {
            const dt = new DataTransfer();
            files.forEach(f => dt.items.add(f));
            input.files = dt.files;
            if (!input.files || input.files.length === 0) continue; // refused, try next
            input.dispatchEvent(new Event('input',  { bubbles: true }));
            input.dispatchEvent(new Event('change', { bubbles: true }));
            log.push('set on input#' + (input.id || '(no id)'));
            if (await confirmAttached(6000)) return 'confirmed';
            return 'set'; // assignment took but no chip - do not try other inputs
        } catch (e) { log.push('input err: ' + e.message); }
    }
    return 'none';
}

function describeInput(i) {
    return '[id=' + (i.id || '') +
           '|name=' + (i.name || '') +
           '|accept=' + (i.getAttribute('accept') || '') +
           '|mult=' + (i.multiple ? 1 : 0) +
           '|vis=' + (i.offsetParent ? 1 : 0) + ']';
}

function dumpDomIntel() {
    try {
        const inputs = deepQueryAll('input[type=file]');
        log.push('inputs: ' + (inputs.map((i, n) => 'i' + n + describeInput(i)).join(' ') || 'none'));
    } catch (e) { log.push('domintel err: ' + e.message); }
}

try {
    log.push('files to attach: ' + FILES.length);
    const inp = await fileInput();
    if (inp === 'confirmed')
        return report('OK: attached ' + FILES.length + ' file(s) via file input');
    dumpDomIntel();
    if (inp === 'set')
        return report('UNCONFIRMED: file set on input but no chip appeared - check the composer');
    return report('FAIL: no usable file input found');
} catch (err) {
    return report('Error: ' + err.message);
}
})(); ";
            // Before any non-OK status the script adds every file input it can find to the diag
            // text, with id, name, accept, the multiple flag and visibility taken from a non-null
            // offsetParent.
            await _webView.CoreWebView2.ExecuteScriptAsync(script);
        }

        // --- Drag-and-drop only ---
        public async Task AttachFilesViaDragDrop(List<string> filePaths)
        {
            string head = BuildFilesHeader(filePaths);
            // Unlike the generic drop, this one ignores whether a handler cancelled the drop, so
            // anything short of confirmation within 8 s is UNCONFIRMED. FAIL only follows an
            // exception while building or dispatching, or a missing target. The target falls back
            // from .ql-editor through a contenteditable, a textarea and main to the body, so
            // no-target needs a page without a body.
            string script = head + @"
            const wait = ms => new Promise(r => setTimeout(r, ms));
            const log = [];

            function report(status) {
                const payload = status + ' | diag: ' + log.join('; ');
                try { window.chrome.webview.postMessage(payload); } catch (e) { }
                return payload;
            }

            function buildFiles() {
                return FILES.map(f => {
                    const bin = atob(f.b64);
                    const bytes = new Uint8Array(bin.length);
                    for (let i = 0; i < bin.length; i++) bytes[i] = bin.charCodeAt(i);
                    return new File([new Blob([bytes], { type: f.type })], f.name, { type: f.type });
                });
            }

            // A name the page showed before (in earlier chat history, say) is no sign: it must show up once more.
            const before = FILES.map(f => (document.body.innerText || '').split(f.name).length - 1);
            async function confirmAttached(timeoutMs) {
                const names = FILES.map(f => f.name);
                const start = Date.now();
                while (Date.now() - start < timeoutMs) {
                    const text = document.body.innerText || '';
                    if (names.every((n, i) => text.split(n).length - 1 > before[i])) return true;
                    await wait(80);
                }
                return false;
            }

            function pickDropTarget() {
                return document.querySelector('.ql-editor')
                    || document.querySelector('[contenteditable=true]')
                    || document.querySelector('textarea')
                    || document.querySelector('main')
                    || document.body;
            }

            function describeEl(t) {
                if (!t) return 'none';
                return (t.tagName +
                       (t.id ? '#' + t.id : '') +
                       (t.className ? '.' + (((t.className || '') + '').split(' ')[0]) : '')).slice(0, 50);
            }

            async function dragDrop() {
                const target = pickDropTarget();
                if (!target) return 'no-target';
                log.push('drop target: ' + describeEl(target));
                try {
                    const files = buildFiles();
                    const dt = new DataTransfer();
                    files.forEach(f => dt.items.add(f));
                    try { dt.effectAllowed = 'all'; } catch (e) { }
                    const fire = type => target.dispatchEvent(new DragEvent(type, {
                        bubbles: true, cancelable: true, composed: true, dataTransfer: dt
                    }));
                    fire('dragenter');
                    fire('dragover');
                    await wait(80);
                    fire('drop');
                    fire('dragleave');
                } catch (e) {
                    log.push('drop err: ' + e.message);
                    return 'error';
                }
                return (await confirmAttached(8000)) ? 'confirmed' : 'dispatched';
            }

            try {
                log.push('files to attach: ' + FILES.length);
                const drop = await dragDrop();
                if (drop === 'confirmed')
                    return report('OK: attached ' + FILES.length + ' file(s) via drag-and-drop');
                if (drop === 'dispatched')
                    return report('UNCONFIRMED: drop dispatched but no chip appeared - check the composer');
                if (drop === 'no-target')
                    return report('FAIL: no drop target found');
                return report('FAIL: drag-and-drop error');
            } catch (err) {
                return report('Error: ' + err.message);
            }
            })(); ";
            await _webView.CoreWebView2.ExecuteScriptAsync(script);
        }
        // ------------------------------------------------------------------
        // Gemini approach: click + -> "Upload files" to reveal its hidden
        // file input, then intercept that input's programmatic click so the
        // native OS dialog never opens; instead the file is set and 'change'
        // is dispatched, handing it to Gemini's own upload flow. The
        // intercept(s) are restored afterwards.
        // ------------------------------------------------------------------
        public async Task AttachFilesGemini(List<string> filePaths)
        {
            string head = BuildFilesHeader(filePaths);
            // The click and, where it exists, showPicker methods of HTMLInputElement.prototype are
            // replaced page-wide before the menu is opened. The page's own call on its hidden file
            // input then lands in handle, which assigns the files, fires input and change, sets
            // intercepted and puts the originals back. Calls on non-file inputs pass through
            // unchanged. Every failure exit and the catch also call restore, and on success handle
            // has already done it. Waits are bounded at 5 s for the + button, 3 s for the menu
            // item, 4 s for the intercept and 5 s for the names.
            string script = head + @"
  const wait = ms => new Promise(r => setTimeout(r, ms));
  const log = [];

  function report(status) {
      const payload = status + ' | diag: ' + log.join('; ');
      try { window.chrome.webview.postMessage(payload); } catch (e) { }
      return payload;
  }

  function buildFiles() {
      return FILES.map(f => {
          const bin = atob(f.b64);
          const bytes = new Uint8Array(bin.length);
          for (let i = 0; i < bin.length; i++) bytes[i] = bin.charCodeAt(i);
          return new File([new Blob([bytes], { type: f.type })], f.name, { type: f.type });
      });
  }

  async function waitFor(fn, timeoutMs, stepMs) {
      const start = Date.now();
      while (Date.now() - start < timeoutMs) {
          const v = fn();
          if (v) return v;
          await wait(stepMs || 120);
      }
      return null;
  }

  // A name the page showed before (in earlier chat history, say) is no sign: it must show up once more.
  const before = FILES.map(f => (document.body.innerText || '').split(f.name).length - 1);
  async function confirmAttached(timeoutMs) {
      const names = FILES.map(f => f.name);
      const start = Date.now();
      while (Date.now() - start < timeoutMs) {
          const text = document.body.innerText || '';
          if (names.every((n, i) => text.split(n).length - 1 > before[i])) return true;
          await wait(150);
      }
      return false;
  }

  function findPlusButton() {
      const icons = Array.from(document.querySelectorAll('[fonticon=plus], [data-mat-icon-name=plus]'));
      for (const ic of icons) {
          const b = ic.closest('button');
          if (b) return b;
      }
      return document.querySelector('button[aria-haspopup=menu]');
  }

  function findUploadItem() {
      return document.querySelector('[data-test-id=local-images-files-uploader-button]')
          || document.querySelector('[role=menuitem][aria-haspopup=dialog]');
  }

  const files = buildFiles();

  let intercepted = false;
  const proto = HTMLInputElement.prototype;
  const origClick = proto.click;
  const origShowPicker = proto.showPicker;

  function restore() {
      proto.click = origClick;
      if (origShowPicker) proto.showPicker = origShowPicker;
  }
  function handle(input) {
      try {
          const dt = new DataTransfer();
          files.forEach(f => dt.items.add(f));
          input.files = dt.files;
          input.dispatchEvent(new Event('input',  { bubbles: true }));
          input.dispatchEvent(new Event('change', { bubbles: true }));
          intercepted = true;
          log.push('intercepted file-input dialog (' + files.length + ' file(s))');
      } catch (e) { log.push('intercept err: ' + e.message); }
      restore();
  }
  proto.click = function () {
      if (this && this.type === 'file') return handle(this);
      return origClick.apply(this, arguments);
  };
  if (origShowPicker) {
      proto.showPicker = function () {
          if (this && this.type === 'file') return handle(this);
          return origShowPicker.apply(this, arguments);
      };
  }

  try {
      log.push('files to attach: ' + FILES.length);

      const plusBtn = await waitFor(findPlusButton, 5000, 150);
      if (!plusBtn) { restore(); return report('FAIL(gemini): + button not found'); }
      plusBtn.click();
      log.push('clicked +');

      const uploadItem = await waitFor(findUploadItem, 3000, 120);
      if (!uploadItem) { restore(); return report('FAIL(gemini): Upload files item not found'); }
      uploadItem.click();
      log.push('clicked Upload files');

      const ok = await waitFor(() => intercepted, 4000, 100);
      if (!ok) { restore(); return report('FAIL(gemini): input click not intercepted (OS dialog may have opened)'); }

      if (await confirmAttached(5000)) return report('OK(gemini): attached ' + FILES.length + ' file(s) via intercepted input');
      return report('PARTIAL(gemini): files set but not all visibly confirmed - check the composer');
  } catch (err) {
      restore();
      return report('Error(gemini): ' + err.message);
  }
})();
";
            // As on the other paths, the task finishes before the menu clicks and waits inside the
            // script have run, so a caller cannot await the intercept itself.
            await _webView.CoreWebView2.ExecuteScriptAsync(script);
        }

        // Builds the `const FILES = [ ... ];` header (base64 blobs only).
        private static string BuildFilesHeader(List<string> filePaths)
        {
            // Entries are appended in list order, which is the order the scripts add them to each
            // DataTransfer.
            var sb = new StringBuilder();
            // The header opens the async function and each script body closes it with })(), so
            // header and body form valid JavaScript only together; the async wrapper is what lets
            // the bodies use await and return.
            sb.Append("(async function() {\n");
            // Every entry ends with a comma, the last one included, which a JavaScript array
            // literal accepts.
            sb.Append("  const FILES = [\n");
            foreach (var filePath in filePaths)
            {
                // GetFileName keeps only the last segment, so C:\in\report.pdf gives report.pdf,
                // the exact text the scripts later search for in the page.
                string name = Path.GetFileName(filePath);
                string mime = GetMimeType(filePath);
                byte[] bytes;
                try
                {
                    // The whole file is held in memory and then again as base64 inside the script
                    // string; nothing here caps the size.
                    bytes = File.ReadAllBytes(filePath);
                }
                catch (System.Exception ex) when (ex is IOException || ex is System.UnauthorizedAccessException)
                {
                    // Only I/O and access errors are caught, so FILES can be shorter than the
                    // list, with nothing logged; other exceptions reach the caller. If every file
                    // is skipped, FILES is empty, and every() over no names is true, so
                    // confirmation succeeds at once with 0 file(s).
                    continue; // a file that can't be read (gone, locked, no rights) is left out
                }
                string b64 = System.Convert.ToBase64String(bytes);
                // Name and type go through JsEncode because a file name may hold a quote; base64
                // uses only letters, digits, +, / and =, none of which needs escaping in a
                // single-quoted literal.
                sb.Append("    { name: '" + JsEncode(name) + "'");
                sb.Append(", type: '" + JsEncode(mime) + "'");
                sb.Append(", b64: '" + b64 + "' },\n");
            }
            sb.Append("  ];\n");
            return sb.ToString();
        }

        // Escape a string for embedding inside a single-quoted JS literal.
        private static string JsEncode(string s)
        {
            // Null maps to an empty string rather than an exception.
            if (s == null) return "";
            var sb = new StringBuilder(s.Length);
            // For it's.pdf the output is it\'s.pdf, so the literal cannot close early; a raw line
            // break would end the literal with a syntax error, so it becomes the two characters
            // \n. Every other character is copied unchanged.
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private static string GetMimeType(string filePath)
        {
            // ToLower makes the match case-insensitive, so .PDF maps like .pdf; a path without an
            // extension gives an empty string and so the default.
            string ext = Path.GetExtension(filePath).ToLower();
            switch (ext)
            {
                case ".pdf": return "application/pdf";
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".txt": return "text/plain";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                // Any other extension, including the final .gz of a.tar.gz, is sent as generic
                // binary; this type is used for both the Blob and the File built in the page.
                default: return "application/octet-stream";
            }
        }
    }
}
