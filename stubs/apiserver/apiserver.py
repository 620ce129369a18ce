#!/usr/bin/env python3
"""Stand-in for the AI chat APIs that ApiService calls (OpenAI, Anthropic, Gemini, Mistral, Cohere), which can't
be reached here. It binds 127.0.0.1 only and answers each platform's request shape in that platform's reply shape,
with a reply computed from the request: "You said: <last user message> (<N> messages)". A key other than the one
the server was started with gets the platform's error reply.

The first path segment names the platform; point a configuration's Url at it (api_configs.json):
  OpenAI     POST /openai/v1/chat/completions              Authorization: Bearer <key>
  Anthropic  POST /anthropic/v1/messages                   x-api-key: <key>, anthropic-version
  Gemini     POST /gemini/v1beta/models/<model>:generateContent?key=<key>
  Mistral    POST /mistral/v1/chat/completions             Authorization: Bearer <key>
  Cohere     POST /cohere/v1/chat                          Authorization: Bearer <key>

Usage: python3 apiserver.py [--port 8765] [--key local-key]
"""
import argparse
import json
import time
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs


def reply_text(last, count):
    return f"You said: {last} ({count} messages)"


def bearer(headers):
    value = headers.get("Authorization", "")
    return value[len("Bearer "):] if value.startswith("Bearer ") else None


class ApiError(Exception):
    def __init__(self, status, body):
        super().__init__(status)
        self.status = status
        self.body = body


def openai_error(status, message, code):
    return ApiError(status, {"error": {"message": message, "type": "invalid_request_error", "param": None, "code": code}})


def openai(body, headers, query, key, model_in_path):
    if bearer(headers) != key:
        raise openai_error(401, f"Incorrect API key provided: {bearer(headers)}.", "invalid_api_key")
    messages = body.get("messages")
    if not body.get("model") or not isinstance(messages, list) or not messages:
        raise openai_error(400, "'model' and a non-empty 'messages' are required.", None)
    users = [m.get("content", "") for m in messages if m.get("role") == "user"]
    text = reply_text(users[-1] if users else "", len(messages))
    return {
        "id": "chatcmpl-" + uuid.uuid4().hex[:24], "object": "chat.completion", "created": int(time.time()),
        "model": body["model"],
        "choices": [{"index": 0, "message": {"role": "assistant", "content": text}, "finish_reason": "stop"}],
        "usage": {"prompt_tokens": 0, "completion_tokens": 0, "total_tokens": 0},
    }


def anthropic(body, headers, query, key, model_in_path):
    if headers.get("x-api-key") != key:
        raise ApiError(401, {"type": "error", "error": {"type": "authentication_error", "message": "invalid x-api-key"}})
    if not headers.get("anthropic-version"):
        raise ApiError(400, {"type": "error", "error": {"type": "invalid_request_error",
                                                         "message": "anthropic-version: header is required"}})
    messages = body.get("messages")
    if not body.get("model") or not body.get("max_tokens") or not isinstance(messages, list) or not messages:
        raise ApiError(400, {"type": "error", "error": {"type": "invalid_request_error",
                                                         "message": "model, max_tokens and messages are required"}})
    users = [m.get("content", "") for m in messages if m.get("role") == "user"]
    return {
        "id": "msg_" + uuid.uuid4().hex[:24], "type": "message", "role": "assistant", "model": body["model"],
        "content": [{"type": "text", "text": reply_text(users[-1] if users else "", len(messages))}],
        "stop_reason": "end_turn", "stop_sequence": None, "usage": {"input_tokens": 0, "output_tokens": 0},
    }


def gemini(body, headers, query, key, model_in_path):
    if query.get("key", [None])[0] != key:
        raise ApiError(400, {"error": {"code": 400, "message": "API key not valid. Please pass a valid API key.",
                                       "status": "INVALID_ARGUMENT"}})
    contents = body.get("contents")
    if not model_in_path or not isinstance(contents, list) or not contents:
        raise ApiError(400, {"error": {"code": 400, "message": "* GenerateContentRequest.contents: contents is not specified",
                                       "status": "INVALID_ARGUMENT"}})
    users = [c["parts"][0].get("text", "") for c in contents if c.get("role") == "user" and c.get("parts")]
    return {
        "candidates": [{"content": {"parts": [{"text": reply_text(users[-1] if users else "", len(contents))}],
                                    "role": "model"}, "finishReason": "STOP", "index": 0}],
        "usageMetadata": {"promptTokenCount": 0, "candidatesTokenCount": 0, "totalTokenCount": 0},
        "modelVersion": model_in_path,
    }


def mistral(body, headers, query, key, model_in_path):
    if bearer(headers) != key:
        raise ApiError(401, {"message": "Unauthorized", "request_id": uuid.uuid4().hex})
    messages = body.get("messages")
    if not body.get("model") or not isinstance(messages, list) or not messages:
        raise ApiError(400, {"object": "error", "message": "model and messages are required",
                             "type": "invalid_request_error", "param": None, "code": None})
    users = [m.get("content", "") for m in messages if m.get("role") == "user"]
    return {
        "id": uuid.uuid4().hex, "object": "chat.completion", "created": int(time.time()), "model": body["model"],
        "choices": [{"index": 0, "message": {"role": "assistant", "content": reply_text(users[-1] if users else "", len(messages))},
                     "finish_reason": "stop"}],
        "usage": {"prompt_tokens": 0, "completion_tokens": 0, "total_tokens": 0},
    }


def cohere(body, headers, query, key, model_in_path):
    if bearer(headers) != key:
        raise ApiError(401, {"message": "invalid api token"})
    history = body.get("chat_history") or []
    if not body.get("message"):
        raise ApiError(400, {"message": "invalid request: message must be at least 1 token long"})
    text = reply_text(body["message"], len(history) + 1)
    return {
        "response_id": str(uuid.uuid4()), "text": text, "generation_id": str(uuid.uuid4()),
        "chat_history": history + [{"role": "USER", "message": body["message"]}, {"role": "CHATBOT", "message": text}],
        "finish_reason": "COMPLETE", "meta": {"api_version": {"version": "1"}},
    }


ROUTES = {"openai": openai, "anthropic": anthropic, "gemini": gemini, "mistral": mistral, "cohere": cohere}


class Handler(BaseHTTPRequestHandler):
    key = "local-key"

    def do_POST(self):
        url = urlparse(self.path)
        parts = url.path.strip("/").split("/")
        handler = ROUTES.get(parts[0]) if parts else None
        if handler is None:
            return self.send_json(404, {"message": f"no platform at {url.path}; use one of {', '.join(ROUTES)}"})
        model_in_path = None
        if parts[0] == "gemini" and parts[-1].endswith(":generateContent"):
            model_in_path = parts[-1][:-len(":generateContent")]
        try:
            body = json.loads(self.rfile.read(int(self.headers.get("Content-Length") or 0)) or b"{}")
            self.send_json(200, handler(body, self.headers, parse_qs(url.query), self.key, model_in_path))
        except ApiError as e:
            self.send_json(e.status, e.body)
        except (ValueError, AttributeError, KeyError, IndexError, TypeError) as e:
            self.send_json(400, {"message": f"malformed request: {e}"})

    def send_json(self, status, obj):
        data = json.dumps(obj).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the AI chat APIs, on 127.0.0.1.")
    parser.add_argument("--port", type=int, default=8765)
    parser.add_argument("--key", default="local-key", help="the one API key accepted")
    args = parser.parse_args()
    Handler.key = args.key
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print(f"API stand-in on http://127.0.0.1:{args.port}/ (key {args.key})", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
